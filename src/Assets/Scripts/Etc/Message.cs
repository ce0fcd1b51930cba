/// <summary>
/// Message numbers (index into gl.MessageContent) that PlaneDetail names.
/// </summary>
public static class Message {
	public const int MSG15 = 15;
	public const int MSG41 = 41;
	public const int MSG42 = 42;
	public const int MSG44 = 44;
	public const int MSG64 = 64;
	public const int MSG65 = 65;
	public const int MSG73 = 73;
	public const int MSG192 = 192;
	public const int MSG198 = 198;
}
