// Stand-in for the haptics plug-in: takes the effects asked for and plays nothing.
public class TouchSense
{
	public static TouchSense instance { get; } = new TouchSense();

	public void playBuiltinEffect(int effectId) { }

	public void stopPlayingBuiltinEffect() { }
}
