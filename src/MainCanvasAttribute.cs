/// <summary>
/// Binds a field like BindAttribute and makes the bound canvas the view's MainCanvas.
/// </summary>
public class MainCanvasAttribute : BindAttribute
{
}
