/*
 * Named cell whose content appearing or disappearing is announced by events.
 */
using System;

public interface ICell
{
	string Name { get; }

	event Action<object> ContentAppeared;
	event Action<object> ContentDisapeared;

	object Content { get; }
	bool HasContent { get; }
}
