/*
 * Makes a Slider follow the mouse as it moves over the track, not just while dragging the thumb.
 * Each MouseMove off the thumb converts the pointer position to a slider value through the
 * template's PART_Track. That value is snapped to a tick when the snap is close enough on screen
 * and clamped to Minimum..Maximum. The result is then set directly or, when IsAnimated is true,
 * animated over 50 ms through a single reused Storyboard. The storyboard's Completed handler
 * writes the target value back, since the animation does not hold it afterwards.
 */
using System;
using System.Windows.Interactivity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Basler.Pylon.Controls.WPF.Common;
using System.Reflection;
using System.ComponentModel;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public class SetValueFromMouseInTrackBehavior : Behavior<Slider>
  {
    /// <summary>
    /// Defaults to false, which sets the value immediately without animation.
    /// </summary>
    public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register("IsAnimated", typeof(bool), typeof(SetValueFromMouseInTrackBehavior), new PropertyMetadata(false));

    public bool IsAnimated
    {
      get { return (bool)base.GetValue(IsAnimatedProperty); }
      set { base.SetValue(IsAnimatedProperty, value); }
    }
    protected override void OnAttached()
    {
      this.AssociatedObject.MouseMove += new MouseEventHandler(AssociatedObject_MouseMove);
      this.storyboard.Completed += new EventHandler(storyboard_Completed);
    }

    /// <summary>
    /// The animation uses FillBehavior.Stop, so Value would fall back to its old base value when it
    /// ends; writing animatedValue here makes the new value stick.
    /// </summary>
    void storyboard_Completed(object sender, EventArgs e)
    {
      AssociatedObject.Value = animatedValue;
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.MouseMove -= new MouseEventHandler(AssociatedObject_MouseMove);
      this.storyboard.Completed -= new EventHandler(storyboard_Completed);
    }

    void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
    {
      // No mouse button state is checked, so hovering alone moves the value; the thumb is excluded
      // so dragging it keeps its own behavior.
      if (Track != null && Track.Thumb != null && !Track.Thumb.IsMouseOver)
      {
        Point thumbPosition = e.MouseDevice.GetPosition(Track);
        double valueUnderMouse = Track.ValueFromPoint(thumbPosition);

        UpdateValue(valueUnderMouse);
      }
    }

    private void UpdateValue(double value)
    {
      var snapValue = SnapToTick(value);

      // The two normalized positions times ActualHeight give the snap distance in pixels. With
      // Minimum 0, Maximum 100, height 200, value 43 and snap 50, the positions are 114 and 100, a
      // delta of 14.
      var snapDelta = Math.Abs((GetNormalizedSliderPositionForValue(snapValue) * AssociatedObject.ActualHeight) -
                   (GetNormalizedSliderPositionForValue(value) * AssociatedObject.ActualHeight));
      // A snap more than 8 pixels away is ignored, so 14 keeps the raw 43.
      if(snapDelta > 8.0)
        snapValue = value;

      // Clamping keeps an out-of-range pointer value inside Minimum..Maximum.
      animatedValue = Math.Max(AssociatedObject.Minimum, Math.Min(AssociatedObject.Maximum, snapValue));

      if (IsAnimated)
        AnimateTo(AssociatedObject, "Value", animatedValue, new Duration(new TimeSpan(0, 0, 0, 0, 50)), false);
      else
        AssociatedObject.Value = animatedValue;
    }

    /// <summary>
    /// Maps a value to a fraction measured from the top: Maximum gives 0 and Minimum gives 1.
    /// </summary>
    private double GetNormalizedSliderPositionForValue(double value)
    {
      if ((value - AssociatedObject.Minimum).Equals(0))
        return 1;

      var range = AssociatedObject.Maximum - AssociatedObject.Minimum;
      var newpos = (range - (value - AssociatedObject.Minimum)) / range;
      return newpos;
    }
    
    /// <summary>
    /// Sets a property by name through reflection, animating it when duration has a TimeSpan.
    /// Automatic or Forever durations set it directly.
    /// </summary>
    internal void AnimateTo(FrameworkElement target, string propertyName,
      object value, Duration duration, bool increment)
    {
      if (string.IsNullOrEmpty(propertyName) || target == null)
        return;

      PropertyInfo pi = target.GetType().GetProperty(propertyName);
      if (pi == null)
      {
        throw new ArgumentException("Cannot find property " + propertyName
          + " on object " + target.GetType().Name);
      }
      else if (!pi.CanWrite)
      {
        throw new ArgumentException("Property is read-only " + propertyName
          + " on object " + target.GetType().Name);
      }

      object newvalue = value;
      // When a converter is returned and accepts the value's type, the value is converted to the
      // property type first.
      TypeConverter tc = ConverterHelper.GetTypeConverter(pi.PropertyType);
      Exception err = null;
      try
      {
        if (tc != null && value != null &&
          tc.CanConvertFrom(value.GetType()))
        {
          newvalue = tc.ConvertFrom(value);
        }

        object currentvalue = pi.GetValue(target, null);
        // With increment, the target becomes the current value plus the given one.
        if (increment)
          newvalue = FluidBindPropertyBehavior.Add(newvalue, currentvalue);

        if (duration.HasTimeSpan) //= animation
        {

          // For Width and Height animation, start from the actual size if the value is NaN
          if (typeof(FrameworkElement).IsAssignableFrom(target.GetType()))
          {
            // Width or Height left as NaN (auto) cannot be animated from, so the rendered size is
            // used as the start.
            if ((propertyName == "Width" || propertyName == "Height")
                && double.IsNaN((double)currentvalue))
            {
              if (propertyName == "Width")
                currentvalue = target.ActualWidth;
              else
                currentvalue = target.ActualHeight;
            }
          }

          Timeline animation;
          // Double, Color and Point get smooth animations; any other type gets two discrete key
          // frames, jumping to the new value at the end.
          if (typeof(double).IsAssignableFrom(pi.PropertyType))
          {
            animation = new DoubleAnimation()
            {
              From = (double)currentvalue,
              To = (double)newvalue
            };
          }
          else if (typeof(Color).IsAssignableFrom(pi.PropertyType))
          {
            animation = new ColorAnimation()
            {
              From = (Color)currentvalue,
              To = (Color)newvalue
            };
          }
          else if (typeof(Point).IsAssignableFrom(pi.PropertyType))
          {
            animation = new PointAnimation()
            {
              From = (Point)currentvalue,
              To = (Point)newvalue,
            };
          }
          else //fallback... not pretty to handle automatically but still better than nothing
          {
            var animationObj = new ObjectAnimationUsingKeyFrames();
            animationObj.KeyFrames.Add(new DiscreteObjectKeyFrame()
            {
              KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0)),
              Value = currentvalue
            });
            animationObj.KeyFrames.Add(new DiscreteObjectKeyFrame()
            {
              KeyTime = KeyTime.FromTimeSpan(duration.TimeSpan),
              Value = newvalue
            });
            animation = animationObj;
          }

          animation.Duration = duration;
          // Stop releases the property when the animation ends; the Completed handler then sets
          // the final value.
          animation.FillBehavior = FillBehavior.Stop;
          // The single storyboard is reused: clearing it means only the latest target is animated,
          // and Begin restarts it.
          this.storyboard.Children.Clear();
          this.storyboard.Children.Add(animation);

          Storyboard.SetTarget(this.storyboard, target);
          Storyboard.SetTargetProperty(this.storyboard,
            new PropertyPath(pi.Name, new object[] { }));

          this.storyboard.Begin();

        }
        else
        {
          pi.SetValue(target, newvalue, null);
        }
      }
      catch (FormatException fe) { err = fe; }
      catch (ArgumentException ae) { err = ae; }
      catch (MethodAccessException me) { err = me; }

      // Format, argument and access errors raised inside the try are rethrown as ArgumentException
      // carrying only the original message.
      if (err != null)
      {
        throw new ArgumentException(err.Message);
      }
    }

    /// <summary>
    /// Adds two boxed values of the same runtime type. Double, int, string and float are added
    /// directly; other types need a public op_Addition. Mismatched types or types without one
    /// throw.
    /// </summary>
    internal static object Add(object a, object b)
    {
      if (a.GetType() != b.GetType())
      {
        throw new Exception("Types must match");
      }
      var type = a.GetType();
      if (type == typeof(double))
      {
        return ((double)a) + ((double)b);
      }
      else if (type == typeof(int))
      {
        return ((int)a) + ((int)b);
      }
      else if (type == typeof(string))
      {
        return ((string)a) + ((string)b);
      }
      else if (type == typeof(float))
      {
        return ((float)a) + ((float)b);
      }
      else
      {
        var method = type.GetMethod("op_Addition");
        if (method != null)
          return method.Invoke(null, new object[] { a, b });
        else
          throw new Exception("Unable to add type " + type);
      }
    }

    /// <summary>
    /// Works only when IsSnapToTickEnabled is set: it finds the nearest tick on either side and
    /// returns whichever is closer, with the midpoint going to the upper tick.
    /// </summary>
    private double SnapToTick(double value)
    {
      if (AssociatedObject.IsSnapToTickEnabled)
      {
        double min = AssociatedObject.Minimum;
        double max = AssociatedObject.Maximum;

        DoubleCollection ticks = null;

        // Simply pick Ticks if the collection has count.
        ticks = this.AssociatedObject.Ticks;

        if (ticks != null && ticks.Count > 0)
        {
          for (int i = 0; i < ticks.Count; i++)
          {
            double tick = ticks[i];
            if (DoubleUtil.AreClose(tick, value))
            {
              return value;
            }
            // min climbs to the largest tick below value and max drops to the smallest above. With
            // ticks 0, 25, 50, 75 and 100 and value 43 they end at 25 and 50, and 43 passes the
            // midpoint 37.5, so 50 is chosen.
            if (DoubleUtil.LessThan(tick, value) && DoubleUtil.GreaterThan(tick, min))
            {
              min = tick;
            }
            else if (DoubleUtil.GreaterThan(tick, value) && DoubleUtil.LessThan(tick, max))
            {
              max = tick;
            }
          }
        }
        else if (DoubleUtil.GreaterThan(this.AssociatedObject.TickFrequency, 0.0))
        { // Use TickFrequency if the collection is null or empty
          // With TickFrequency 10, Minimum 0 and value 43, min is 40 and max is 50; 43 is below
          // the midpoint 45, so 40 is chosen.
          min = this.AssociatedObject.Minimum + Math.Round(((value - this.AssociatedObject.Minimum) / this.AssociatedObject.TickFrequency)) * this.AssociatedObject.TickFrequency;
          max = Math.Min(this.AssociatedObject.Maximum, min + this.AssociatedObject.TickFrequency);
        }

        // Pick the closer value of the selection.
        value = DoubleUtil.GreaterThanOrClose(value, (min + max) * 0.5) ? max : min;
      }

      return value;
    }

    /// <summary>
    /// Looked up lazily because the template may not be applied yet; while it returns null the
    /// lookup is retried on the next access.
    /// </summary>
    private Track Track
    {
      get
      {
        if (track == null)
          track = AssociatedObject.Template.FindName("PART_Track", this.AssociatedObject) as Track;
        return track;
      }
    }

    private readonly Storyboard storyboard = new Storyboard();
    /// <summary>
    /// The clamped target value, read back by storyboard_Completed.
    /// </summary>
    private double animatedValue;
    private Track track;
  }
}
