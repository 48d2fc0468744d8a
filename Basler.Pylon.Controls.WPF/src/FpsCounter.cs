using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace Basler.Pylon.Controls.WPF
{
   /// <summary>
   /// Computes frames per second over blocks of frameCount frames and raises FpsChanged only when
   /// the rounded value changes.
   /// </summary>
   internal sealed class FpsCounter
   {
      #region Fields
      private int currentFrame;
      private int fps;
      private readonly int frameCount;
      private readonly Stopwatch stopwatch = new Stopwatch();
      #endregion

      #region ctors
      public FpsCounter(int frameCount)
      {
         this.frameCount = frameCount;
      }
      #endregion

      #region Events

      /// <summary>
      ///    Occurs when the value of the <see cref="Fps"/> property has changed.
      /// </summary>
      /// <remarks>
      ///    Encapsulating the Changed event allows us to raise the event only when 
      ///    the value of the object has been changed.
      /// </remarks>
      public event EventHandler FpsChanged;
      #endregion

      #region PublicMethods
      public void NewFrame()
      {
         // The first completed block only starts timing, so no rate is reported until the second
         // block ends.
         if ((++currentFrame) == frameCount)
         {
            if (stopwatch.IsRunning)
            {
               stopwatch.Stop();
               // Integer rate over the block, e.g. 30 frames in 1200 ms gives 30 * 1000 / 1200 =
               // 25.
               Fps = (int)(frameCount * 1000 / stopwatch.ElapsedMilliseconds);
            }
            currentFrame = 0;
            stopwatch.Restart();
         }
      }
      #endregion

      #region Properties
      public int Fps
      {
         get
         {
            return fps;
         }
         private set
         {
            if (fps == value)
            {
               return;
            }
            fps = value;
            OnFpsChanged();
         }
      }
      #endregion

      #region PrivateMethods
      /// <summary>
      ///    Raises the <see cref="FpsChanged"/> event when the 
      ///    value of the <see cref="Fps"/> property has changed.
      /// </summary>
      private void OnFpsChanged()
      {
         var handler = FpsChanged;
         if (handler != null)
         {
            handler(this, System.EventArgs.Empty);
         }
      }
      #endregion
   }
}
