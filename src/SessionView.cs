/*
 * Presents a session on screen: it creates one CellView per session cell and, on wave events,
 * drives each view's content animation with the wave lifetime and elapsed time. Cell game objects
 * themselves are built by the static CreateLevel and destroyed on Dispose, which also releases
 * particles and disposes the views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SessionView : IDisposable
{
  readonly ISession _session;
  readonly List<CellView> _cellViews = new List<CellView>();

  public SessionView(ISession session)
  {
    _session = session;

    CreateCellViews();

    _session.Wave.WaveAppeared += () =>
    {
      foreach (var cellView in _cellViews)
      {
        // A newly appeared wave starts its animation at zero elapsed time.
        cellView.CellContentMove(_session.Wave.CurrentWaveLifetime, 0);
      }
    };
    _session.Wave.WaveTicked += () =>
    {
      var waveLifetime = _session.Wave.CurrentWaveLifetime;
      // Elapsed time is lifetime minus remaining time: a 2000 ms wave with 500 ms to go has passed
      // 1500 ms.
      var wavePassed = _session.Wave.CurrentWaveLifetime - _session.Wave.TimeToNextWave;
      foreach (var cellView in _cellViews)
      {
        cellView.CellContentMove(waveLifetime, wavePassed);
      }
    };
    _session.Wave.WaveGoingToDisappear += () =>
    {
      // Resets the animation to the start only when another wave will follow.
      if (_session.Wave.WavesLeft > 0)
      {
        foreach (var cellView in _cellViews)
        {
          cellView.CellContentMove(_session.Wave.CurrentWaveLifetime, 0);
        }
      }
    };
  }

  public static void CreateLevel(GeometryInfo info)
  {
    // Cells are parented under the canvas content object found by this name.
    var parentObject = GameObjectCache.Find("GameCanvasContentTransform");
    SingletonBehaviour<CellsCreator>.instance.CreateCells(info, parentObject.transform, "Cell");
  }

  void CreateCellViews()
  {
    foreach (var cell in _session.CikInfo.Cells)
    {
      var view = new CellView(cell);
      _cellViews.Add(view);
    }
  }

  public void Dispose()
  {
    StaticSingleton<ParticlePlayer>.Instance.ReleaseAll();

    foreach (var cellView in _cellViews)
    {
      cellView.Dispose();
    }
    _cellViews.Clear();

    SingletonBehaviour<CellsCreator>.instance.DestroyCells();
  }

  /// <summary>
  /// Returns the game objects of all cell views reporting a value under the given name, in cell
  /// order; empty when none match.
  /// </summary>
  public List<GameObject> GetCellsWithValue(string name)
  {
    var values = new List<GameObject>();
    foreach (var cellView in _cellViews)
    {
      if (cellView.IsCellHasValue(name))
      {
        values.Add(cellView.GetCellObject());
      }
    }

    return values;
  }
}
