/// <summary>
/// Interface with one parameterless Recycle method for implementers to define.
/// </summary>
public interface IRecyclObject
{
	void Recycle();
}
