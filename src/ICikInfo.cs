/*
 * Read-only view of a running level: duration and current time, our candidate and all candidates,
 * statistics, level number, and cells with their active count.
 */
using System.Collections.ObjectModel;

public interface ICikInfo
{
	uint LevelDuration { get; }
	uint CurrentLevelTime { get; }
	ICandidate OurCandidate { get; }

	ReadOnlyCollection<ICandidate> Candidates { get; }

	IStatistics Statistics { get; }
	int Level { get; }

	int CellsCount { get; }
	int ActiveCellsCount { get; }
	ReadOnlyCollection<ICell> Cells { get; }
}
