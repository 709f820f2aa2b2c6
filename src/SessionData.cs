/*
 * Holds the cell and voter lists shared between the session and its corruptioners, with a derived
 * view of the cells that currently have content.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class SessionData
{
  public readonly List<ICellController> Cells = new List<ICellController>();
  public readonly List<IVoterController> Voters = new List<IVoterController>();

  public ReadOnlyCollection<ICellController> ActiveCells
  {
    get
    {
      // Recomputed into a fresh snapshot on every access, so callers may change cells while
      // iterating it.
      var list = Cells.Where(cell => cell.HasContent).ToList();
      return new ReadOnlyCollection<ICellController>(list);
    }
  }
}
