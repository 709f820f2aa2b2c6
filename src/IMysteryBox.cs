/*
 * Mystery box with its definition, an Apply call and an Applied event.
 */
using System;

public interface IMysteryBox
{
	event Action Applied;

	MysteryBoxDefinition Definition { get; }

	void Apply();
}
