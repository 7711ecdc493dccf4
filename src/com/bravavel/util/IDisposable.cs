namespace com.bravavel.util
{
	/// <summary>
	/// Something that can be released: a signal connection, a running action, a Disposer. Inside
	/// com.bravavel.util this name means this interface, not System.IDisposable.
	/// </summary>
	public interface IDisposable
	{
		void dispose();
	}
}
