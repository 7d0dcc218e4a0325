// Replaces NGUI: BMSymbol, an inline image that a bitmap font puts in place of a character sequence.
[System.Serializable]
public class BMSymbol
{
	public string sequence;
	public int offsetX;
	public int width;
	public int advance;

	public int length { get { return (sequence != null) ? sequence.Length : 0; } }
}
