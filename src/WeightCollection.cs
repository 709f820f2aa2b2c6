/*
 * Weighted random choice: each element takes a half-open range right after the previous one, as
 * wide as its weight, and a number drawn by Randomizer from zero to the total picks the range
 * holding it. E.g. weights 2 and 3 give ranges 0-2 and 2-5, so 3 picks the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WeightRange<T>
{
	public int Min;
	public int Max;
	public T Element;

	public bool InRange(int value)
	{
		return value >= Min && value < Max;
	}
}

public class WeightCollection<T>
{
	/// <summary>
	/// Can be replaced to control the draw.
	/// </summary>
	public Func<int, int, int> Randomizer = StaticSingleton<Randomizer>.Instance.RandomRange;

	private readonly List<WeightRange<T>> _ranges = new List<WeightRange<T>>();

	public void AddElement(T element, int weight)
	{
		var range = new WeightRange<T> { Element = element };
		range.Min = _ranges.Any() ? _ranges.Last().Max : 0;
		range.Max = range.Min + weight;
		_ranges.Add(range);
	}

	public T GetRandomElement()
	{
		if (_ranges.Count == 0)
		{
			// An empty collection yields the type's default value.
			return default(T);
		}

		var globalMax = _ranges.Last().Max;
		var number = Randomizer(0, globalMax);
		var chosen = _ranges.Single(range => range.InRange(number));
		return chosen.Element;
	}
}
