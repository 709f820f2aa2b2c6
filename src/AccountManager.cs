/*
 * Keeps the player's voice balance in the profile, changes it inside a saver scope, and announces
 * the old and new balances.
 */
using System;

public class AccountManager : IAccountManager
{
    private readonly Profile _profile;

    public AccountManager(Profile profile)
    {
        _profile = profile;
    }

    public event Action<int, int> VoicesChanged;

    public int Voices => _profile.GameStatData.Voices.IntValue;

    public bool ProcessPayment(int voices)
    {
        using (ProfileSaver saver = _profile.GetSaver())
        {
            SafeNumber balance = _profile.GameStatData.Voices;
            // The balance never drops below 0, and ProcessDebit refuses amounts above the balance.
            balance.Value = Math.Max(0, balance.Value + voices);
            saver.SaveNeeded();
        }

        // Example: a balance of 10 and a payment of 5 give 15 and raise the event with (10, 15).
        VoicesChanged?.Invoke(Voices - voices, Voices);
        return true;
    }

    public bool ProcessDebit(int voices)
    {
        if (voices > Voices)
        {
            return false;
        }

        return ProcessPayment(-voices);
    }
}
