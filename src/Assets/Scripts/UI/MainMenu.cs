/*
 * Singleton holding four navigation callbacks, which ForceInverseNavigation replaces in horizontal
 * and vertical pairs.
 */
using System;

public class MainMenu
{
    public static MainMenu Instance = new MainMenu();

    public Action weGoRightFn;
    public Action undoWeGoLeftFn;
    public Action weGoDownFn;
    public Action undoWeGoUpFn;

    public void ForceInverseNavigation(Action _weGoRightFn = null, Action _undoWeGoLeftFn = null, Action _weGoDownFn = null, Action _undoWeGoUpFn = null)
    {
        // A pair is replaced only when either of its arguments is non-null, and then both are set.
        // Passing only _weGoRightFn therefore clears undoWeGoLeftFn.
        if ( _weGoRightFn != null || _undoWeGoLeftFn != null )
        {
            weGoRightFn = _weGoRightFn;
            undoWeGoLeftFn = _undoWeGoLeftFn;
        }

        if ( _weGoDownFn != null || _undoWeGoUpFn != null )
        {
            weGoDownFn = _weGoDownFn;
            undoWeGoUpFn = _undoWeGoUpFn;
        }
    }
}
