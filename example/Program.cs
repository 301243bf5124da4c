// The start: the host's part of the game (see README).
static class Program
{
	static void Main() { }
}
