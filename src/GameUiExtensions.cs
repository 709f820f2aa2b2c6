/*
 * Wraps click listeners so each click plays the button sound, from a sound manager fetched at
 * registration, before the action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameUiExtensions
{
    public static void AddGameListener(this Button.ButtonClickedEvent ev, UnityAction action)
    {
        var soundManager = ResourceManager.Instance.Profile.SoundManager;
        ev.AddListener(() =>
        {
            soundManager.PlaySound(SoundType.Button);
            action();
        });
    }
}
