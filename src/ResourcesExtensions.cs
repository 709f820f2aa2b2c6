/*
 * Assigns sprites fetched through the ResourceManager singleton to UI Image components, either by
 * control name or as an extension on an Image. The sprite is applied in a callback, so the image
 * is checked for destruction before use, and the optional action runs only after a successful
 * assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public static class ResourcesExtensions
{
  public static void PutSpriteToImage(string controlName, string spriteName, Action action = null)
  {
    // The control is resolved through GameObjectCache by name, then its Image component is handed
    // to the extension overload.
    var image = GameObjectCache.Find( controlName ).GetComponent<Image>();
    PutSpriteToImage(image, spriteName, action);
  }

  public static void PutSpriteToImage(this Image image, string spriteName, Action action = null)
  {
    var resourceManager = StaticSingleton<ResourceManager>.Instance;
    // The sprite arrives in a callback, so the image may have been destroyed between this request
    // and its delivery.
    resourceManager.PutSpriteToAction(spriteName, sprite =>
    {
      if (!image.IsDestroyed())
      {
        image.sprite = sprite;
        if (action != null)
        {
          action.Invoke();
        }
      }
      else
      {
        // On a destroyed target the sprite is dropped and the follow-up action is not run.
        Debug.LogError("Setting sprite to destroyed object: " + spriteName);
      }
    });
  }

  public static void PutSprite(this Image image, string spriteName)
  {
    PutSpriteToImage(image, spriteName);
  }
}
