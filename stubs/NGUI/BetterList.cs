// Replaces NGUI: BetterList<T>, the growable buffer that widgets fill with vertices.
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] grown = new T[(buffer == null) ? 32 : buffer.Length << 1];
			if (buffer != null && size > 0) System.Array.Copy(buffer, grown, size);
			buffer = grown;
		}
		buffer[size++] = item;
	}

	public void Clear()
	{
		size = 0;
	}
}
