/*
 * Voices balance with two bool-returning amount operations and a VoicesChanged event.
 */
using System;

public interface IAccountManager
{
	event Action<int, int> VoicesChanged;
	int Voices { get; }
	bool ProcessPayment(int voices);
	bool ProcessDebit(int voices);
}
