/*
 * Attached to a StreamController, this listens for preview executions of StartStreamingCommand. On
 * each start it gives the active viewer a one-shot ImageChanged handler that zooms to fit at the
 * first change seen while the viewer is non-empty, then unsubscribes. With Condition set to Always
 * and a viewer that already shows an image, it also zooms immediately; the default BlankOnly skips
 * that immediate zoom.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public sealed class ZoomToFitOnStartedStreamingBehavior : Behavior<StreamController>
  {
    public static readonly DependencyProperty ConditionProperty =
      DependencyProperty.Register("Condition",
                                  typeof(ZoomToFitOnStartedStreamingBehaviorCondition),
                                  typeof(ZoomToFitOnStartedStreamingBehavior),
                                  new PropertyMetadata(ZoomToFitOnStartedStreamingBehaviorCondition.BlankOnly));

    public ZoomToFitOnStartedStreamingBehaviorCondition Condition
    {
      get { return (ZoomToFitOnStartedStreamingBehaviorCondition)GetValue(ConditionProperty); }
      set { SetValue(ConditionProperty, value); }
    }

    protected override void OnAttached()
    {
      // A preview handler runs before the command's Executed handlers, so the viewer is hooked
      // before streaming starts.
      CommandManager.AddPreviewExecutedHandler(AssociatedObject, OnExecute);
    }

    protected override void OnDetaching()
    {
      CommandManager.RemovePreviewExecutedHandler(AssociatedObject, OnExecute);
    }

    private void OnExecute(object sender, ExecutedRoutedEventArgs e)
    {
      if (e.Command != StreamController.StartStreamingCommand)
      {
        return;
      }

      var streamController = sender as StreamController;
      if (streamController == null)
      {
        return;
      }

      var viewer = streamController.ActiveViewer;
      if (viewer == null)
      {
        return;
      }

      // The delegate is declared as null first so the lambda can refer to itself when
      // unsubscribing. Each start adds another such handler, and each one removes itself after
      // zooming once.
      RoutedEventHandler action = null;
      action = (s, args) =>
        {
          if (!viewer.IsViewerEmpty)
          {
            viewer.ImageChanged -= action;
            viewer.ZoomToFit();
          }
        };
     
      viewer.ImageChanged += action;

      if (Condition == ZoomToFitOnStartedStreamingBehaviorCondition.Always 
          && !viewer.IsViewerEmpty)
      {
        viewer.ZoomToFit();
      }
    }
  }
}
