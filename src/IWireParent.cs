/// <summary>
/// Receives the index of a wire each time one is snipped.
/// </summary>
public interface IWireParent
{
	void WireSnipped(int index);
}
