/*
 * One of six roulette sectors. Setting Type updates the sector object's icon and count text, and
 * getRandomAngle gives the centre angle for its Number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RouletteSector
{
	public RouletteSector() {}

	public const int SectorCount = 6;

	private SectorType mType;

	public SectorType Type
	{
		get
		{
			return mType;
		}
		set {
			mType = value;
			// SectorObject must be assigned before Type. VoicesWin keeps its prefab sprite, and
			// every other type shows the candidate of the last chosen level.
			if (mType != SectorType.VoicesWin) {
                HelperUI.SetSprite(SectorObject, "EffectContentImage", SingletonBehaviour<Game>.instance._profile.LevelManager.GetLastChosenLevel().Candidate.Name);		
			}
			switch (Type) {
				case SectorType.Voices1:
					HelperUI.SetText(SectorObject, "EffectContentCountText", "+1", false);			
				break;
				case SectorType.Voices2:
					HelperUI.SetText(SectorObject, "EffectContentCountText", "+2", false);		
				break;
				case SectorType.Voices3:
					HelperUI.SetText(SectorObject, "EffectContentCountText", "+3", false);		
				break;
				case SectorType.Voices5:
					HelperUI.SetText(SectorObject, "EffectContentCountText", "+5", false);		
				break;
				case SectorType.Voices8:
					HelperUI.SetText(SectorObject, "EffectContentCountText", "+8", false);
				break;
				// VoicesWin sets no count text.
				case SectorType.VoicesWin:
				break;
			}	
		}
	}

	/// <summary>
	/// Sectors are 60 degrees wide. Number 1 gives 30 and Number 3 gives 150. The offset is always
	/// 0, so the result is always the sector centre.
	/// </summary>
	public float getRandomAngle() {
		const float sectorSize = 360f / RouletteSector.SectorCount;

		var middlePointOfTheSector = (Number - 1) * sectorSize + sectorSize * 0.5f;
		var offset = 0;

		return middlePointOfTheSector + offset;
	}

	/// <summary>
	/// Treated as 1-based by getRandomAngle.
	/// </summary>
	public int Number { get; set; }
	public GameObject SectorObject { get; set; }
}
