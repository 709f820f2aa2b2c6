/*
 * Holds one wave's voter controllers, mystery box tickets and lifetime. FullCapacity limits voters
 * plus tickets together, and VoterCapacity limits voters alone. Both checks test equality, so they
 * only hold when additions stop exactly at the limit.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;

public class WaveInfo
{
	public readonly List<IVoterController> Voters;
	public readonly List<MysteryBoxTicket> MisteryBoxes;
	public uint LifeTime;

	public WaveInfo(int allCells, int activeCells)
	{
		Voters = new List<IVoterController>();
		MisteryBoxes = new List<MysteryBoxTicket>();
		FullCapacity = allCells;
		// Drawn from 1 to activeCells inclusive, since the integer upper bound is exclusive.
		VoterCapacity = Random.Range(1, activeCells + 1);
	}

	public int VoterCapacity { get; private set; }

	public int FullCapacity { get; private set; }

	public bool IsFullOfVoters { get { return Voters.Count == VoterCapacity; } }

	public bool IsFull { get { return Voters.Count + MisteryBoxes.Count == FullCapacity; } }

	public void AddVoter(IVoterController voter)
	{
		Voters.Add(voter);
	}

	public void AddMisteryBox(MysteryBoxTicket ticket)
	{
		MisteryBoxes.Add(ticket);
	}

	public void SetMinimalWaveCapacity(int capacity)
	{
		// Only raises the capacity; a smaller value leaves it unchanged.
		VoterCapacity = Math.Max(VoterCapacity, capacity);
	}
}
