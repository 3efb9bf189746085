/*
 * Carries the previously selected and the newly clicked tab positions when a header click changes
 * the selection.
 */
using System;

namespace FendaVan.WebControls2.Tabs
{
  public class TabSelectIndexChangeEventArgs:EventArgs
  {
    private readonly int _oldIndex;
    private readonly int _newIndex;
    
    public TabSelectIndexChangeEventArgs(int oldIndex, int newIndex)
    {
      this._oldIndex = oldIndex;
      this._newIndex = newIndex;
    }

    public int OldIndex
    {
      get { return _oldIndex; }   
    }

    public int NewIndex
    {
      get { return _newIndex; }         
    }

  }
}
