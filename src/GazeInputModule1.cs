/// <summary>
/// The gaze input module with the dwell progress (0 to 1) that the reticle shows.
/// </summary>
public class GazeInputModule1 : GazeInputModule
{
    public static float gazeFraction;
}
