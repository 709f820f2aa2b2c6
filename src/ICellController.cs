/// <summary>
/// Writable side of a cell: sets or clears its content.
/// </summary>
public interface ICellController : ICell
{
	void SetContent(object content);
	void ResetContent();
}
