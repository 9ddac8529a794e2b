using System;

// Stand-in for the voice SDK: voice chat is only logged; speech is the text typed at the player (OnSpeech).
/// <summary>
/// Voice chat and speech-to-text in the live cinema room: the microphone and loudspeaker of the
/// room's voice channel, and one recognition at a time started by StartTalk.
/// </summary>
public class VoiceManager : Singleton<VoiceManager>
{
    /// <summary>
    /// Seconds StartTalk listens before it reports that nothing was said.
    /// </summary>
    private const float TalkTimeout = 10f;

    public event Action<string> OnRecording;
    public event Action<string> OnResult;
    public event Action<string> OnError;
    public event Action OnVoiceExit;

    /// <summary>
    /// The microphone state is the member's voice state: it is synced to the room and kept for this
    /// member as the others' states are.
    /// </summary>
    public void ToggleMicrophone(bool isOn)
    {
        LogUtil.Log("VoiceManager: microphone on:", isOn);
        string userId = UserDataProxy.Instance.Model.id;
        SyncDataProxy.Instance.SyncVoiceState(userId, isOn);
        Singleton<RoomManager>.Instance.SyncoVoice(new string[] { userId, isOn.ToString() });
    }

    /// <summary>
    /// Off mutes the other members' voices.
    /// </summary>
    public void ToggleLoudspeaker(bool isOn)
    {
        LogUtil.Log("VoiceManager: loudspeaker on:", isOn);
    }

    /// <summary>
    /// Listens for one sentence: the next OnSpeech is the result; nothing said within TalkTimeout
    /// is an error.
    /// </summary>
    public void StartTalk()
    {
        CancelInvoke("OnTalkTimeout");
        Invoke("OnTalkTimeout", TalkTimeout);
        if (OnRecording != null)
        {
            OnRecording("recording");
        }
    }

    /// <summary>
    /// What the user said; heard only while StartTalk listens.
    /// </summary>
    public void OnSpeech(string text)
    {
        if (!IsInvoking("OnTalkTimeout"))
        {
            LogUtil.Log("VoiceManager: not listening, ignored:", text);
            return;
        }
        CancelInvoke("OnTalkTimeout");
        if (OnResult != null)
        {
            OnResult(text);
        }
    }

    private void OnTalkTimeout()
    {
        if (OnError != null)
        {
            OnError("nothing was said");
        }
    }

    /// <summary>
    /// Leaves the voice channel; the caller leaves the room once OnVoiceExit is raised.
    /// </summary>
    public void ExitRoom()
    {
        CancelInvoke("OnTalkTimeout");
        LogUtil.Log("VoiceManager: left the voice channel");
        if (OnVoiceExit != null)
        {
            OnVoiceExit();
        }
    }
}
