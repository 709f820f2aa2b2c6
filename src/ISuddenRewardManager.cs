/*
 * Start and finish session requests take a callback; a one-time offer is consumed or marked shown,
 * and carousel items come from a session result.
 */
using System;
using System.Collections.Generic;

public interface ISuddenRewardManager
{
	event Action PreStartOfferRequested;
	event Action OneTimeOfferChanged;

	bool IsOneTimeOfferActive { get; }
	bool OneTimeOfferShown { get; }

	void StartSessionRequest(Action action);

	void FinishSessionRequest(SessionResult result, Action action);

	void ConsumeOneTimeOffer(ItemPack itemPack);

	void MarkOneTimeOfferShown();

	List<CarouselItem> GetCarouselItems(SessionResultInfo sessionResult);
}
