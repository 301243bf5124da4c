// Stand-in for the haptics plug-in: records the effects asked for, plays nothing.
public class TouchSense
{
	public static TouchSense instance { get; } = new TouchSense();

	public int LastEffect { get; private set; } = -1;
	public bool Playing { get; private set; }

	public void playBuiltinEffect(int effectId)
	{
		LastEffect = effectId;
		Playing = true;
	}

	public void stopPlayingBuiltinEffect() => Playing = false;
}
