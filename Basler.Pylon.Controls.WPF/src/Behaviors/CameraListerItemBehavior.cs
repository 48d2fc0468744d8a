/*
 * Lets a ListBoxItem for a camera react to key gestures and mouse clicks. Key gestures open or
 * close the camera through its model's OpenCloseCameraCommand, and a click on a Polygon in the
 * item toggles a camera-info Popup. Setting any gesture list, or IsMouseDown, hooks the preview
 * key handlers, and TriggerMouseEvents hooks the mouse handlers. ShowCameraInfo opens the popup
 * and captures the mouse, so the next click anywhere reaches the item and closes it again. The
 * open popup and an opening flag live in static fields, so all items share a single tracked popup.
 */
namespace Basler.Pylon.Controls.WPF.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Shapes;

    using Common;
    using Converters;

    /// <summary>
    /// Several handlers cast the sender to ListBoxItem and read its Content as ICameraModel, and
    /// they throw for other element types, so the properties are meant for ListBoxItem elements.
    /// </summary>
    public static class CameraListerItemBehavior
    {
        #region IconRotationY

        /// <summary>
        /// Attached double with default 0 and no change callback; nothing in this class reads or
        /// changes it.
        /// </summary>
        public static readonly DependencyProperty IconRotationYProperty =
            DependencyProperty.RegisterAttached(
                "IconRotationY",
                typeof(double),
                typeof(CameraListerItemBehavior),
                new PropertyMetadata((double)0, null));

        public static double GetIconRotationY(DependencyObject target)
        {
            return (double)target.GetValue(IconRotationYProperty);
        }

        public static void SetIconRotationY(DependencyObject target, double value)
        {
            target.SetValue(IconRotationYProperty, value);
        }

        #endregion

        #region OpenCameraOnKeypress

        /// <summary>
        /// A change to this or any other gesture property runs PropertyChangedCallback, which hooks
        /// the key handlers. The list is read again on every key press rather than cached.
        /// </summary>
        public static readonly DependencyProperty OpenCameraOnKeypressProperty =
            DependencyProperty.RegisterAttached(
                "OpenCameraOnKeypress",
                typeof(IList<KeyGesture>),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(PropertyChangedCallback));

        public static void SetOpenCameraOnKeypress(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(OpenCameraOnKeypressProperty, value);
        }

        /// <summary>
        /// The TypeConverter on the Get accessor lets XAML give this attached property as attribute
        /// text, which SemicolonStringToKeyGesturesTypeConverter turns into the list. The other
        /// three gesture getters carry the same attribute.
        /// </summary>
        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetOpenCameraOnKeypress(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(OpenCameraOnKeypressProperty);
        }

        #endregion

        #region CloseCameraOnKeypress

        public static readonly DependencyProperty CloseCameraOnKeypressProperty =
            DependencyProperty.RegisterAttached(
                "CloseCameraOnKeypress",
                typeof(IList<KeyGesture>),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(PropertyChangedCallback));

        public static void SetCloseCameraOnKeypress(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(CloseCameraOnKeypressProperty, value);
        }

        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetCloseCameraOnKeypress(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(CloseCameraOnKeypressProperty);
        }

        #endregion

        #region ShowCameraInfoOnKeypress

        public static readonly DependencyProperty ShowCameraInfoOnKeypressProperty =
            DependencyProperty.RegisterAttached(
                "ShowCameraInfoOnKeypress",
                typeof(IList<KeyGesture>),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(PropertyChangedCallback));

        public static void SetShowCameraInfoOnKeypress(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(ShowCameraInfoOnKeypressProperty, value);
        }


        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetShowCameraInfoOnKeypress(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(ShowCameraInfoOnKeypressProperty);
        }

        #endregion

        #region HideCameraInfoOnKeypress

        public static readonly DependencyProperty HideCameraInfoOnKeypressProperty =
            DependencyProperty.RegisterAttached(
                "HideCameraInfoOnKeypress",
                typeof(IList<KeyGesture>),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(PropertyChangedCallback));

        public static void SetHideCameraInfoOnKeypress(UIElement element, IList<KeyGesture> value)
        {
            element.SetValue(HideCameraInfoOnKeypressProperty, value);
        }

        [TypeConverter(typeof(SemicolonStringToKeyGesturesTypeConverter))]
        public static IList<KeyGesture> GetHideCameraInfoOnKeypress(UIElement element)
        {
            return (IList<KeyGesture>)element.GetValue(HideCameraInfoOnKeypressProperty);
        }

        #endregion

        #region TriggerMouseEvents

        /// <summary>
        /// Unlike the gesture properties, this flag can also take the mouse handlers off: true
        /// hooks them, false removes them, except MouseLeave, which stays hooked.
        /// </summary>
        public static readonly DependencyProperty TriggerMouseEventsProperty =
            DependencyProperty.RegisterAttached(
                "TriggerMouseEvents",
                typeof(bool),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(TriggerMouseEventsPropertyChangedCallback));

        public static void SetTriggerMouseEvents(UIElement element, bool value)
        {
            element.SetValue(TriggerMouseEventsProperty, value);
        }

        public static bool GetTriggerMouseEvents(UIElement element)
        {
            return (bool)element.GetValue(TriggerMouseEventsProperty);
        }

        #endregion

        #region IsMouseDown

        /// <summary>
        /// Set true on a left-button press over a hit element, and false on mouse up or leave. Its
        /// metadata also uses PropertyChangedCallback, so a change to it hooks the key handlers as
        /// well.
        /// </summary>
        public static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.RegisterAttached(
                "IsMouseDown",
                typeof(bool),
                typeof(CameraListerItemBehavior),
                new FrameworkPropertyMetadata(PropertyChangedCallback));

        public static void SetIsMouseDown(UIElement element, bool value)
        {
            element.SetValue(IsMouseDownProperty, value);
        }

        public static bool GetIsMouseDown(UIElement element)
        {
            return (bool)element.GetValue(IsMouseDownProperty);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Popup opened last by ShowCameraInfo, shared by every item; null means none is tracked.
        /// Handlers test it to decide whether a click, wheel or key should close the info rather
        /// than act normally.
        /// </summary>
        private static Popup activePopup;

        /// <summary>
        /// True from ShowCameraInfo until the next mouse up or key up. While it is set, mouse-down
        /// and lost-capture handling leave the popup alone, so the press that opened it doesn't
        /// close it at once.
        /// </summary>
        private static bool isPopupOpening;

        /// <summary>
        /// Removing before adding keeps one subscription per event even when several attached
        /// properties are set on the same element, since each of them runs this callback. The cast
        /// requires the target to be a FrameworkElement.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)d;
            frameworkElement.PreviewKeyDown -= OnPreviewKeyDown;
            frameworkElement.PreviewKeyDown += OnPreviewKeyDown;
            frameworkElement.PreviewKeyUp -= OnPreviewKeyUp;
            frameworkElement.PreviewKeyUp += OnPreviewKeyUp;
        }

        /// <summary>
        /// Each handler is removed first and added again only for a true value, so toggling the
        /// flag never stacks duplicates. Removal with a fresh delegate works because delegates
        /// compare by target and method. The final true argument makes the handlers run even for
        /// events already marked handled.
        /// </summary>
        private static void TriggerMouseEventsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)d;
            frameworkElement.RemoveHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnPreviewMouseDownEvent));
            if ((bool)e.NewValue)
            {
                frameworkElement.AddHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnPreviewMouseDownEvent), true);
            }

            frameworkElement.RemoveHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(OnLostMouseCaptureEvent));
            if ((bool)e.NewValue)
            {
                frameworkElement.AddHandler(UIElement.LostMouseCaptureEvent, new MouseEventHandler(OnLostMouseCaptureEvent), true);
            }

            frameworkElement.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheelEvent));
            if ((bool)e.NewValue)
            {
                frameworkElement.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheelEvent), true);
            }

            frameworkElement.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
            if ((bool)e.NewValue)
            {
                frameworkElement.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            }

            frameworkElement.RemoveHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(OnMouseUp));
            if ((bool)e.NewValue)
            {
                frameworkElement.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(OnMouseUp), true);
            }

            // MouseLeave is hooked whatever the new value is, so IsMouseDown is still reset after
            // TriggerMouseEvents goes false.
            frameworkElement.MouseLeave -= OnMouseLeave;
            frameworkElement.MouseLeave += OnMouseLeave;
        }

        /// <summary>
        /// Since MouseUp is not invoked on Listbox item then
        /// IsMouseDown property should be reset 
        /// </summary>
        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            SetIsMouseDown((UIElement)sender, false);
        }

        /// <summary>
        /// Runs when ReleaseMouseCapture is called in this class or capture is taken away
        /// otherwise. Outside the opening press, the info is hidden. activePopup is kept only if
        /// the pointer is over a Polygon, so the left-button press on that polygon that follows
        /// finds it set and closes the popup instead of reopening it.
        /// </summary>
        private static void OnLostMouseCaptureEvent(object sender, MouseEventArgs mouseEventArgs)
        {
            if (activePopup != null && !isPopupOpening)
            {
                HideCameraInfo((ListBoxItem)sender);
                var position = mouseEventArgs.GetPosition(((UIElement)sender));
                var element = ((UIElement)sender).InputHitTest(position) as DependencyObject;
                var foundElement = element.GetDependencyObjectFromVisualTree(typeof(Polygon));
                if (foundElement == null)
                {
                    activePopup = null;
                }
            }
        }

        /// <summary>
        /// While the item holds capture after ShowCameraInfo, a click anywhere arrives here.
        /// Releasing capture first raises lost capture; then the info is hidden, activePopup is
        /// cleared and the press is marked handled, so ordinary handlers further along the route
        /// skip it.
        /// </summary>
        private static void OnPreviewMouseDownEvent(object sender, RoutedEventArgs mouseButtonEventArgs)
        {
            if (activePopup != null)
            {
                // The press that opened the popup is still in progress, so the popup stays open.
                if (isPopupOpening)
                {
                    return;
                }

                ((IInputElement)sender).ReleaseMouseCapture();
                HideCameraInfo((ListBoxItem)sender);
                activePopup = null;
                mouseButtonEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Scrolling always hides the info; capture and the tracked popup are let go only if a
        /// popup was tracked.
        /// </summary>
        private static void OnMouseWheelEvent(object sender, MouseWheelEventArgs mouseButtonEventArgs)
        {
            HideCameraInfo((ListBoxItem)sender);
            if (activePopup != null)
            {
                ((IInputElement)sender).ReleaseMouseCapture();
                activePopup = null;
            }
        }

        /// <summary>
        /// Hit-tests at the press point to find the element under the pointer. An Ellipse hit ends
        /// handling with only IsMouseDown set, while a Polygon hit toggles the info popup.
        /// </summary>
        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var position = e.GetPosition(((UIElement)sender));
            var element = ((UIElement)sender).InputHitTest(position) as DependencyObject;
            if (element != null)
            {
                SetIsMouseDown((UIElement)sender, true);
            }

            // The Ellipse test comes before the Polygon test, so when the lookup finds an Ellipse
            // the polygon test never runs for that click.
            var ellipse = element.GetDependencyObjectFromVisualTree(typeof(Ellipse));
            if (ellipse != null)
            {
                return;
            }

            var polygon = element.GetDependencyObjectFromVisualTree(typeof(Polygon));
            if (polygon != null)
            {
                // With no popup tracked, a popup opens anchored to the clicked polygon. Otherwise
                // OnLostMouseCaptureEvent kept the popup tracked, so this click closes it and
                // resets the opening flag.
                if (activePopup == null)
                {
                    ShowCameraInfo((ListBoxItem)sender, (UIElement) polygon);
                }
                else
                {
                    ((IInputElement)sender).ReleaseMouseCapture();
                    HideCameraInfo((ListBoxItem)sender);
                    activePopup = null;
                    isPopupOpening = false;
                }
            }
        }

        /// <summary>
        /// Ends the opening phase begun in ShowCameraInfo, so from now on the next press closes the
        /// popup.
        /// </summary>
        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            isPopupOpening = false;
            SetIsMouseDown((UIElement)sender, false);
        }

        /// <summary>
        /// Any key press first dismisses an open info popup. Gestures are then checked in a fixed
        /// order. Open and close return at the first match, while show and hide are both tested, so
        /// a key found in both of those lists shows and then hides the info. Only e.Key is passed
        /// to the match.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var listBoxItem = sender as ListBoxItem;
            if (listBoxItem == null)
            {
                throw new InvalidOperationException("Sender is not ListboxItem or null.");
            }

            if (activePopup != null)
            {
                HideCameraInfo(listBoxItem);
                if (listBoxItem.IsMouseCaptured)
                {
                    listBoxItem.ReleaseMouseCapture();
                }
                activePopup = null;
            }

            var openCameraShortcuts = GetOpenCameraOnKeypress(listBoxItem);
            if (openCameraShortcuts.IsShortcutMatches(e.Key))
            {
                OpenCamera(listBoxItem);
                return;
            }

            var closeCameraShortcuts = GetCloseCameraOnKeypress(listBoxItem);
            if (closeCameraShortcuts.IsShortcutMatches(e.Key))
            {
                CloseCamera(listBoxItem);
                return;
            }

            // The block above has already closed any tracked popup, so a show key pressed while
            // the info is open closes it and opens it again. The popup is anchored to the template
            // part PART_CameraInfoPolygon, and nothing happens if that part isn't found.
            var showCameraInfoShortcuts = GetShowCameraInfoOnKeypress(listBoxItem);
            if (showCameraInfoShortcuts.IsShortcutMatches(e.Key))
            {
                var cameraInfoPolygon = listBoxItem.FindChild<Polygon>("PART_CameraInfoPolygon");
                if (cameraInfoPolygon != null)
                {
                    ShowCameraInfo(listBoxItem, cameraInfoPolygon);
                }
            }

            var hideCameraInfoShortcuts = GetHideCameraInfoOnKeypress(listBoxItem);
            if (hideCameraInfoShortcuts.IsShortcutMatches(e.Key))
            {
                HideCameraInfo(listBoxItem);
                listBoxItem.ReleaseMouseCapture();
                activePopup = null;
            }
        }

        /// <summary>
        /// Ends an opening phase started by the show-info key; this is the keyboard counterpart of
        /// OnMouseUp.
        /// </summary>
        private static void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            isPopupOpening = false;
        }

        /// <summary>
        /// Opens only when the model's switcher is off and its state is Closed; otherwise it
        /// returns without doing anything. OpenCamera and CloseCamera run the same
        /// OpenCloseCameraCommand, so these guards alone decide which of the two a key press can
        /// trigger.
        /// </summary>
        private static void OpenCamera(ListBoxItem sender)
        {
            var cameraModel = sender.Content as ICameraModel;
            if (cameraModel == null)
            {
                throw new InvalidOperationException("Model is not implements ICameraModel interface or null.");
            }

            if (cameraModel.IsOpenCameraSwitcherOn)
                return;

            if (cameraModel.CameraState != global::Basler.Pylon.Controls.Common.Cameras.CameraState.Closed)
                return;

            cameraModel.OpenCloseCameraCommand.Execute(cameraModel);
        }

        /// <summary>
        /// Runs the same command as OpenCamera, but only while IsOpenCameraSwitcherOn is true; the
        /// camera state isn't checked here.
        /// </summary>
        private static void CloseCamera(ListBoxItem sender)
        {
            var cameraModel = sender.Content as ICameraModel;
            if (cameraModel == null)
            {
                throw new InvalidOperationException("Model is not implements ICameraModel interface or null.");
            }

            if (!cameraModel.IsOpenCameraSwitcherOn)
                return;

            cameraModel.OpenCloseCameraCommand.Execute(cameraModel);
        }

        /// <summary>
        /// Does nothing unless the template holds a PART_CameraInfoPopup that is closed, and in
        /// that case activePopup and the opening flag stay as they were. Capturing the mouse routes
        /// later clicks outside the item to its handlers, which is how OnPreviewMouseDownEvent
        /// closes the popup on any click.
        /// </summary>
        private static void ShowCameraInfo(ListBoxItem listBoxItem, UIElement placementTarget)
        {
            var popup = listBoxItem.FindChild<Popup>("PART_CameraInfoPopup");
            if (popup != null && popup.IsOpen == false)
            {
                var cameraModel = listBoxItem.Content as ICameraModel;
                if (cameraModel != null)
                {
                    cameraModel.IsCameraInfoShown = true;
                }
                
                isPopupOpening = true;
                listBoxItem.CaptureMouse();

                var cameraInfoGrid = listBoxItem.FindChild<Grid>("CameraInfoGrid");
                if (cameraInfoGrid != null)
                {
                    cameraInfoGrid.Visibility = Visibility.Visible;
                }

                // PlacementTarget is set before IsOpen, so the popup is placed relative to the
                // given polygon when it opens.
                popup.PlacementTarget = placementTarget;
                popup.IsOpen = true;
                activePopup = popup;
            }
        }

        /// <summary>
        /// The model flag is cleared even when no popup is tracked. Only the static tracked popup
        /// is closed, not one looked up under listBoxItem, so this closes whichever item's popup
        /// was opened last. Clearing activePopup is left to the caller.
        /// </summary>
        private static void HideCameraInfo(ListBoxItem listBoxItem)
        {
            var cameraModel = listBoxItem.Content as ICameraModel;
            if (cameraModel != null)
            {
                cameraModel.IsCameraInfoShown = false;
            }

            if (activePopup == null)
            {
                return;
            }

            if (activePopup.IsOpen == false)
                return;
            activePopup.IsOpen = false;
        }

        #endregion
    }
}
