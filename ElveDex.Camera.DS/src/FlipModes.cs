/*
 * Flag values for mirroring an image; both axis flags together form Rotate180, a half-turn.
 */
using System;
using Catel.Data;
using ElveDex.Camera.Interfaces;
using ElveDex.Common;

namespace ElveDex.Camera.DS {
    #region Flip modes

    [Flags]
    public enum FlipModes {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Rotate180 = Horizontal | Vertical /* same as 1 | 2 == 3 */
    }

    #endregion
}
