/*
 * Draws a button from one sprite sheet and raises a bubbling Click routed event. The cell is
 * chosen from a mouse state, a state value and a sub-state value. ImageSource sizes the button to
 * one cell, and SetGeometry adds a transparent Frame, clipped to a shape, that receives the mouse
 * events. The mouse handlers move State between the InternalStates cells and ask for a redraw,
 * which OnRender turns into an offset DrawImage. A RemoteCommand of zero selects the disabled cell
 * and keeps SetGeometry from adding the hit frame. The vertical subclass reads the same sheet with
 * the states running down its height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace ObreVel.Controls
{
	public class RemoteButton : Canvas  
	{
		/// <summary>
		/// The cell within a state value's three: normal, hover, pressed; disabled has its own cell.
		/// </summary>
		protected enum InternalStates : byte
		{
			Normal,
			MouseOverNotPressed,
			MousePressed,
			Disabled
		}

		int _remoteCommand;
		string _shortCut;
		string _Id;

		public int RemoteCommand
		{
			get { return _remoteCommand; }
			set
			{
				_remoteCommand = value;

				// A command of zero puts State on the Disabled cell (3) and sets disabled, which
				// SetGeometry and SetTooltip check. Any other value, negative included, resets
				// State to Normal (0). Set this before SetGeometry, because a button disabled
				// afterwards keeps the hit frame that was already added.
				if (_remoteCommand == 0 )
				{
					disabled = true;
					this.State = (byte)InternalStates.Disabled;
				}
				else
				{
					disabled = false;
					this.State = (byte)InternalStates.Normal;
				}
			}
		}

		public string ShortCut
		{
			get { return _shortCut; }
			set { _shortCut = value; }
		}
		public string Id
		{
			get { return _Id; }
			set { _Id = value; }
		}

		// Specifies the color state for the button
		protected byte State;

		/// <summary>
		/// Set on left-button down inside the frame and cleared on leave or button up.
		/// FrameMouseLeftButtonUp raises Click only while it is set, so a press that leaves the
		/// frame before release gives no click.
		/// </summary>
		protected bool IsMouseDown;
		protected bool disabled;

		// Invisible area to catch mouse events
		protected System.Windows.Controls.Frame frame;

		// Text Button
		protected System.Windows.Controls.TextBlock oTextBlock;

		public static DependencyProperty MaxStateProperty = DependencyProperty.Register("MaxState", typeof(byte),
		typeof(RemoteButton));

		public static DependencyProperty MaxSubStateProperty = DependencyProperty.Register("MaxSubState", typeof(byte),
			typeof(RemoteButton));

		public static DependencyProperty StateValueProperty = DependencyProperty.Register("StateValue", typeof(byte),
			typeof(RemoteButton));

		public static DependencyProperty SubStateValueProperty = DependencyProperty.Register("SubStateValue", typeof(byte),
			typeof(RemoteButton));

		public static DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource),
					typeof(RemoteButton));

		public static readonly RoutedEvent ClickEvent =
		EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RemoteButton));

		static RemoteButton()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RemoteButton), new FrameworkPropertyMetadata(typeof(RemoteButton)));
		}
		public RemoteButton()
			: base()
		{
			// Both maxima start at 1 so that the divisors used in ImageSource and OnRender are
			// non-zero before anything is assigned.
			MaxState = 1;
			StateValue = 0;

			MaxSubState = 1;
			SubStateValue = 0;

			_remoteCommand = 0;

			frame = new Frame();
			oTextBlock = new TextBlock();
			oTextBlock.Text = "";
		}

		public void SetText(string str)
		{
			// Does nothing until Width and Height are set, which the ImageSource setter does, so
			// call it after ImageSource.
			if (this.Height > 0 && this.Width > 0)
			{
				oTextBlock.Text = str;
				oTextBlock.FontSize = 18;
				oTextBlock.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
				oTextBlock.Height = this.Height;
				oTextBlock.Width = this.Width;
				oTextBlock.TextAlignment = TextAlignment.Center;
				oTextBlock.VerticalAlignment = VerticalAlignment.Top;
				// Pushes the text down by half the space left over a 20-unit line: for a button 30
				// high the top margin is (30 - 20) / 2 = 5.
				oTextBlock.Margin = new Thickness(0, (oTextBlock.Height - 20) / 2, 0, 0);

				if (!this.Children.Contains(oTextBlock))
					this.Children.Add(oTextBlock);
			}
		}

		/// <summary>
		/// The transparent brush, unlike a null background, makes the frame hit-testable across its
		/// whole area, so the four handlers wired here fire anywhere inside the clip.
		/// </summary>
		private void AddHitRegion(int width, int height)
		{
			frame.Width = width;
			frame.Height = height;
			frame.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			frame.MouseEnter += new System.Windows.Input.MouseEventHandler(FrameMouseEnter);
			frame.MouseLeave += new System.Windows.Input.MouseEventHandler(FrameMouseLeave);
			frame.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FrameMouseLeftButtonDown);
			frame.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(FrameMouseLeftButtonUp);
			this.Children.Add(frame);
		}

		public void SetGeometry(System.Windows.Media.Geometry pg, int width, int height)
		{
			if (disabled == false)
			{
				AddHitRegion(width, height);
				// The clip limits mouse events to the given shape, and OnRender uses its bounding
				// rectangle as the drawing clip.
				frame.Clip = pg;
			}
		}

		public void SetTooltip(string tooltip)
		{
			if (disabled == false)
				if (frame != null)
					frame.ToolTip = tooltip;
		}

		private void FrameMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.State = (byte)InternalStates.MouseOverNotPressed;

			this.InvalidateVisual();
		}

		private void FrameMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.State = (byte)InternalStates.MouseOverNotPressed;
			this.InvalidateVisual();

			// Click logic
			if (IsMouseDown == true)
			{
				IsMouseDown = false;

				OnClick();
			}
		}

		private void FrameMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.State = (byte)InternalStates.MousePressed;

			IsMouseDown = true;

			this.InvalidateVisual();
		}

		private void FrameMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			IsMouseDown = false;
			this.State = (byte)InternalStates.Normal;

			this.InvalidateVisual();
		}

		public void SetToolTip(string text)
		{
			frame.ToolTip = text;
		}

		public byte MaxState
		{
			get { return (byte)GetValue(MaxStateProperty); }
			set
			{
				SetValue(MaxStateProperty, value);

				this.InvalidateVisual();
			}
		}

		public byte MaxSubState
		{
			get { return (byte)GetValue(MaxSubStateProperty); }
			set
			{
				SetValue(MaxSubStateProperty, value);

				this.InvalidateVisual();
			}
		}

		public byte StateValue
		{
			get { return (byte)GetValue(StateValueProperty); }
			set
			{
				SetValue(StateValueProperty, value);

				this.InvalidateVisual();
			}
		}

		public byte SubStateValue
		{
			get { return (byte)GetValue(SubStateValueProperty); }
			set
			{
				SetValue(SubStateValueProperty, value);

				this.InvalidateVisual();
			}
		}

		public ImageSource ImageSource
		{
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set
			{
				SetValue(ImageSourceProperty, value);
				// Width is one sprite cell. For example, a 400x60 image with MaxState 1 and
				// MaxSubState 2 gives 4 columns, so the button is 100x30. Set MaxState and
				// MaxSubState before ImageSource, or the size will be wrong. The vertical variant
				// has the states down the image and the sub-states across it.
				int numStates = MaxState * 3 + 1;
				bool vertical = this is RemoteButtonVerticalSource;
				this.Width = ImageSource.Width / (vertical ? MaxSubState : numStates);
				this.Height = ImageSource.Height / (vertical ? numStates : MaxSubState);
				this.InvalidateVisual();
			}
		}

		public event RoutedEventHandler Click
		{
			add
			{
				AddHandler(ClickEvent, value);
			}
			remove
			{
				RemoveHandler(ClickEvent, value);
			}
		}

		/// <summary>
		/// Raises ClickEvent with this button as Source, and the event then bubbles up the element
		/// tree. Subclasses can override this to change what a click does.
		/// </summary>
		protected virtual void OnClick()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs();
			newEventArgs.RoutedEvent = RemoteButton.ClickEvent;
			newEventArgs.Source = this;
			RaiseEvent(newEventArgs);
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);

			// Draw the proper image
			if (ImageSource != null)
			{
				Geometry clip;
				clip = new RectangleGeometry(new Rect(new Point(0, 0), new Size(Width, Height)));

				// When a hit shape is set, drawing is clipped to its bounding rectangle rather
				// than to the shape itself.
				if (frame.Clip != null)
				{
					clip= new RectangleGeometry(frame.Clip.Bounds);
				}

				dc.PushClip(clip);

				
				int numStates = MaxState * 3 + 1;
				
				// Each cell is ratioX wide and ratioY high, and the whole sheet is drawn at
				// negative offsets so the chosen cell lands at the origin.
				double ratioX = ImageSource.Width / numStates;
				double ratioY = ImageSource.Height / MaxSubState;

				// The enabled column is State + StateValue * 3. With a 700x40 sheet and MaxState 2
				// there are 7 columns of 100, so pressed (State 2) with StateValue 1 gives column
				// 5 and x = -500. When IsEnabled is false the last column, MaxState * 3, is drawn
				// instead: column 6, x = -600.
				if (IsEnabled)
				{
					dc.DrawImage(ImageSource, new Rect(
						-ratioX * (State + StateValue * 3),
						-ratioY * SubStateValue,
						ImageSource.Width, ImageSource.Height));
				}
				else
				{
					// Always display the disabled State
					dc.DrawImage(ImageSource, new Rect(
						-ratioX * MaxState * 3,
						-ratioY * SubStateValue,
						ImageSource.Width, ImageSource.Height));
				}

				

				dc.Pop();
				
			}
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// OnRender picks the disabled column from IsEnabled, so a change to IsEnabled has to
			// trigger a redraw.
			if (e.Property.Name == "IsEnabled")
			{
				this.InvalidateVisual();
			}

			base.OnPropertyChanged(e);
		}
	}

	public class RemoteButtonVerticalSource : ObreVel.Controls.RemoteButton
	{
		// Draw the proper source ImageSource.Width/MaxSubState     ImageSource.Height / (MaxState * 3 + 1)
		protected override void OnRender(DrawingContext dc)
		{
			// Replaces the base drawing without calling it. Columns are sub-states and rows are
			// the MaxState * 3 + 1 states, so the cell is at x = -ratioX * SubStateValue and y =
			// -ratioY * (State + StateValue * 3). The row comes from State and StateValue alone,
			// with no separate IsEnabled branch.
			if (ImageSource != null)
			{
				Geometry clip;
				clip = new RectangleGeometry(new Rect(new Point(0, 0), new Size(Width, Height)));

				if (frame.Clip != null)
				{
					clip = new RectangleGeometry(frame.Clip.Bounds);
				}

				dc.PushClip(clip);

				int numStates = MaxState * 3 + 1;

				double ratioX = ImageSource.Width / MaxSubState;
				double ratioY = ImageSource.Height / numStates;

				dc.DrawImage(ImageSource, new Rect(
					-ratioX * SubStateValue,
					-ratioY * (State + StateValue * 3),
					ImageSource.Width, ImageSource.Height));


				dc.Pop();
				
			}
		}
	}
}
