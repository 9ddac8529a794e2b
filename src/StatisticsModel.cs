/*
 * Holds one playback statistics record for a video, filled by one of two constructors: from a
 * VideoData, or from a details entry plus the chosen definition. SendData adds device and session
 * fields from BaseDevice and updates timing and frame-rate fields on the shared
 * AppConst.statisticsData record. It then serializes this instance to JSON and logs it. The
 * private helpers mark playback as complete and start the load timer on that shared record.
 */
using UnityEngine;
using System;
using Galrinex.VrPlayer.Device;

/// <summary>
/// 统计类基类
/// </summary>
public class StatisticsModel {

	// 设备ID
	public string device_id;
	// 线程ID
	public string session_id;
	// 客户端平台
	public string platform;
	// 客户端软件版本总号
	public string version;
	// 平台型号，如：xiaomi m1
	public string os_type;
	// 视频id
	public string video_id;
	// 视频集id
	public string videoset_id;
	// 进入时间
	public string start_time;

	// 进入点
	public string enter_type;
	// 视频片源id
	public string video_type;
	// 视频加载次数
	public int loading_number ;
	// 视频加载时间 毫秒
	public string loading_time;
	// 视频画质
	public string video_level;
	//	视频内存占用，单位兆
	public string mem_usage;
	//	视频帧
	public string fps;
	//	播放时间，单位秒
	public string play_time;
	// 是否播放完整
	public bool play_full;

	public StatisticsModel(VideoData data){
		// A null VideoData leaves every field at its default.
		if (data != null) {
			loading_number = 0;

			// 视频id
			video_id = data.id;
			// 视频集id
			videoset_id = data.videoSetID;
			// 进入点
			enter_type = "client";
			// 视频片源id
			video_type = data.type;
			// 视频画质
			video_level = data.definition.ToString();
			// 是否播放完整
			play_full = false;
		}
	}

	public StatisticsModel(HomeToDetailsData detailData, VideoData videoData, Definition definition){
		
		loading_number = 0;
		
		// 视频id
		video_id = detailData.videoId;
		// 视频集id
		videoset_id = detailData.vSetId;
		// 进入点
		enter_type = "unity";
		// 视频片源id
		video_type = videoData.type.ToString();
		// 视频画质
		switch (definition) {
		// Only HD, SD and UHD are mapped, each to a lowercase code, and any other definition
		// leaves video_level null. The first constructor uses the enum's ToString instead.
		case Definition.HD:
			video_level = "hd";
			break;
		case Definition.SD:
			video_level = "sd";
			break;
		case Definition.UHD:
			video_level = "uhd";
			break;
		}

		// 是否播放完整
		play_full = false;
	}

	public void SendData(){
		
		device_id = SystemInfo.deviceUniqueIdentifier;
		session_id = BaseDevice.GetDevice().GetSystemSession();
		platform = BaseDevice.GetDevice().GetPlateform();
		version = BaseDevice.GetDevice().GetAppVersion();
		os_type = BaseDevice.GetDevice().GetSystemVersion();

		// The timing fields are written to AppConst.statisticsData, which may be a different
		// object from the one serialized below.
		if (AppConst.statisticsData != null) {
			// GetCurrentTimeMs gives milliseconds; play_time is in seconds.
			AppConst.statisticsData.play_time = (MediaPlayerManager.MediaPlayer.Control.GetCurrentTimeMs() / 1000f).ToString();
			// loading_time is read from the same LogFps timer that SaveStartTime starts.
			AppConst.statisticsData.fps = Singleton<LogFps>.Instance.fps.ToString();
			// 视频加载时间 毫秒
			AppConst.statisticsData.loading_time = Singleton<LogFps>.Instance.GetTimer().ToString();
		}

        // The device fields were just set on this instance, so they appear in the logged JSON.
        string json = UnityEngine.JsonUtility.ToJson(this);
        LogUtil.Log ("Statistic" + json);
	}
		
	void OnFinishedPlaying(){
		if (AppConst.statisticsData != null) {
			AppConst.statisticsData.play_full = true;
		}
	}

	void SaveStartTime(){
		if (AppConst.statisticsData != null) {
			Singleton<LogFps>.Instance.StartKeepTimer();
			// DateTime.Now.ToString gives local time in the current culture's format.
			AppConst.statisticsData.start_time = System.DateTime.Now.ToString();
		}
	}
}
