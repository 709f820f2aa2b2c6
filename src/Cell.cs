/*
 * Holds one content object per named cell and raises events as content is placed or removed.
 * Replacing content goes through ResetContent first, so handlers see the old object disappear
 * before the new one appears.
 */
using System;
public class Cell : ICellController, ICell
{
    public Cell(string name)
    {
        this.Name = name;
    }

    public string Name { get; set; }

    public event Action<object> ContentAppeared;
    public event Action<object> ContentDisapeared;

    public object Content { get; set; }
    public bool HasContent { get { return Content != null; } }

    public void SetContent(object content)
    {
        if (HasContent)
        {
            ResetContent();
        }
        Content = content;

        // Also fires when content is null, passing null to handlers.
        if (ContentAppeared != null)
        {
            ContentAppeared(Content);
        }
    }

    public void ResetContent()
    {
        if (Content == null)
        {
            return;
        }

        object disappear = Content;
        // Cleared before the event, so handlers see an empty cell.
        Content = null;

        if (ContentDisapeared != null)
        {
            ContentDisapeared(disappear);
        }
    }
}
