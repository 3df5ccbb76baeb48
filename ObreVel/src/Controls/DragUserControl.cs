/*
 * Lets a templated control be dragged with the left mouse button by changing its own
 * TranslateTransform. A press records the grab point and captures the mouse. Each move sets the
 * translation from the pointer, clamped to the templated parent's bounds. Release clears the
 * selected element and frees the capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObreVel.Controls
{
	public class DragUserControl : UserControl
	{
		/// <summary>
		/// Pointer position at press, relative to the templated parent, minus the element's
		/// translation at that moment; a move subtracts it from the pointer to get the new offset.
		/// </summary>
		private Point startPoint;

		public static DependencyProperty SelectedElementProperty = DependencyProperty.Register("SelectedElement", typeof(UIElement), typeof(DragUserControl));

		/// <summary>
		/// Defaults to two template part names joined by a comma.
		/// </summary>
		public static DependencyProperty DragElementsProperty = DependencyProperty.Register("DragElements", typeof(string), typeof(DragUserControl), new PropertyMetadata("PART_PageRemoteControl,PART_PagePlaybackControl"));

		/// <summary>
		/// The comma-separated names of the draggable parts.
		/// </summary>
		public string DragElements
		{
			get
			{
				return (string)base.GetValue(DragUserControl.DragElementsProperty);
			}
			set
			{
				base.SetValue(DragUserControl.DragElementsProperty, value);
			}
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			((string)base.GetValue(DragUserControl.DragElementsProperty)).Split(new char[]
			{
				','
			});
			// The control passes itself as the element, so it is the control that gets dragged.
			this.DragElementMouseLeftButtonDown(this, this, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.DragElementMouseMove(this, e);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			this.DragElementMouseLeftButtonUp(this, e);
		}

		private void DragElementMouseLeftButtonDown(object sender, UIElement elem, MouseButtonEventArgs e)
		{
			if (elem != null)
			{
				if (elem.IsMouseOver)
				{
					base.SetValue(DragUserControl.SelectedElementProperty, elem);
					// A render transform of any other type is replaced by a zero translation, so
					// the offset arithmetic always has a TranslateTransform to work on.
					Transform renderTransform = elem.RenderTransform as TranslateTransform;
					if (renderTransform == null)
					{
						elem.RenderTransform = new TranslateTransform(0.0, 0.0);
					}
					// Example: translated by (10,20) and pressed at (100,100) gives a start point
					// of (90,80); a move to (150,130) then sets the translation to (60,50),
					// keeping the grab point under the pointer.
					this.startPoint = e.GetPosition(base.TemplatedParent as UIElement);
					TranslateTransform translateTransform = elem.RenderTransform as TranslateTransform;
					this.startPoint.X -= translateTransform.X;
					this.startPoint.Y -= translateTransform.Y;
					// Capture keeps move and up events coming here after the pointer leaves the
					// control, unless a stylus already holds capture.
					if (!base.IsStylusCaptured)
					{
						Mouse.Capture(this);
					}
				}
			}
			else
			{
				base.SetValue(DragUserControl.SelectedElementProperty, null);
			}
		}

		private void DragElementMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			base.SetValue(DragUserControl.SelectedElementProperty, null);
			if (base.IsMouseCaptured)
			{
				Mouse.Capture(null);
			}
			Mouse.Synchronize();
		}

		private void DragElementMouseMove(object sender, MouseEventArgs e)
		{
			// The templated parent must be a FrameworkElement, because its ActualWidth and
			// ActualHeight clamp the pointer to 0..width and 0..height.
			Point position = e.GetPosition(base.TemplatedParent as UIElement);
			if (position.X < 0.0)
			{
				position.X = 0.0;
			}
			else if (position.X > (base.TemplatedParent as FrameworkElement).ActualWidth)
			{
				position.X = (base.TemplatedParent as FrameworkElement).ActualWidth;
			}
			if (position.Y < 0.0)
			{
				position.Y = 0.0;
			}
			else if (position.Y > (base.TemplatedParent as FrameworkElement).ActualHeight)
			{
				position.Y = (base.TemplatedParent as FrameworkElement).ActualHeight;
			}
			UIElement uiElement = (UIElement)base.GetValue(DragUserControl.SelectedElementProperty);
			if (uiElement != null)
			{
				Transform renderTransform = uiElement.RenderTransform as TranslateTransform;
				if (renderTransform == null)
				{
					uiElement.RenderTransform = new TranslateTransform(0.0, 0.0);
				}
				TranslateTransform translateTransform = uiElement.RenderTransform as TranslateTransform;
				translateTransform.X = position.X - this.startPoint.X;
				translateTransform.Y = position.Y - this.startPoint.Y;
				Mouse.Synchronize();
			}
		}
	}
}
