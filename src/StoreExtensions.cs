using System;
using UnityEngine;

public static class StoreExtensions
{
    /// <summary>
    /// Подписка на покупку предмета магазина. 
    /// action - получает информацию о покупке
    /// если возвращает true, тогда подписка заканчивается автоматически
    /// если хочешь открыть раз и навсегда, возвращай false
    /// </summary>
    public static void SubscribeOnPurchase(this IStore store, Func<ItemPack, PurchaseResult, Currency, bool> action)
    {
        Action<ItemPack, PurchaseResult, Currency> innerAction = null;
        innerAction = (pack, result, currency) =>
        {
            if (action(pack, result, currency))
            {
                store.Purchased -= innerAction;
            }
        };
        store.Purchased += innerAction;
    }

    /// <summary>
    /// Подписка на покупку предмета магазина. 
    /// action - получает информацию о покупке
    /// </summary>
    public static void SubscribeOnItemPurchase(this IStore store, String name, Action<ItemPack, PurchaseResult, Currency> action)
    {
        // Purchases of other packs return false and leave the subscription in place; the first
        // purchase of the named pack runs the action once and ends the subscription.
        store.SubscribeOnPurchase((pack, result, currency) => {
            if(pack.Name != name)
            {
                return false;
            }
            action(pack, result, currency);
            return true;
        });
    }
}
