/*
 * A templated page for editing the encoding settings of the player entry whose ProfileName is
 * "High". When the template is applied, it localises the texts, sets slider ranges and tick
 * labels, wires the buttons and radio buttons, and fills the preset list; it then loads the stored
 * values into the controls through SetActualValue. Apply reads the controls back into
 * PlayersManager.playerEncodeSettings and asks the players manager to apply them; Ok does Apply
 * and then Close, and Close or Back raise Exit. IsManualMode, toggled by the Manual and Presets
 * radio buttons, decides whether the profile is stored as "Manual" or as the chosen preset name.
 * Each template part is looked up by name and skipped when absent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ObreVel;
using ObreVel.Utilities;
using ObreVel.Controls;
using ObreVel.Pages;
using ObreVel.Managers;

namespace ObreVel.Pages
{
    public class PageEncodingOptions : PageBase
    {

        /// <summary>
        /// Raised with null event args by Close, Back, and Ok after Apply; the page does nothing
        /// else to dismiss itself, so closing is left to subscribers.
        /// </summary>
        public event RoutedEventHandler Exit;
        /// <summary>
        /// Checks for subscribers first, so raising with none attached does nothing.
        /// </summary>
        protected virtual void OnExit()
        {
            if (Exit != null)
            {
                Exit(this, null);
            }
        }


        /// <summary>
        /// Starts null; until a manager is assigned, setLanguage leaves all template texts as the
        /// template defines them.
        /// </summary>
        private LanguageManager _languageManager = null;
        /// <summary>
        /// Assigning null is ignored, so a manager cannot be cleared once set; a non-null
        /// assignment relabels the parts at once, which only has an effect if the template is
        /// already applied.
        /// </summary>
        public LanguageManager languageManager 
        {
            get
            {
                return _languageManager;
            }
            set
            {
                if (value != null)
                {
                    _languageManager = value;
                    setLanguage();
                }
            }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false (presets mode) until SetActualValue
        /// or a radio button changes it; as a dependency property, template bindings and triggers
        /// can react to it.
        /// </summary>
        public static readonly DependencyProperty IsManualModeProperty;
        public bool IsManualMode
        {
            get
            {
                return (bool)GetValue(IsManualModeProperty);
            }
            set
            {
                SetValue(IsManualModeProperty, value);
            }
        }

        /// <summary>
        /// Runs once for the type, before any instance exists; the style key override makes theme
        /// lookup use this type, and the code-built template becomes the fallback Template value
        /// when no style supplies one.
        /// </summary>
        static PageEncodingOptions()
        {
            IsManualModeProperty = DependencyProperty.Register("IsManualMode", typeof(bool), typeof(PageEncodingOptions));
            // Override the default style and control template with generic ones
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PageEncodingOptions), new FrameworkPropertyMetadata(typeof(PageEncodingOptions)));
            ControlTemplate template = CreateDefaultControlTemplate();
            Control.TemplateProperty.OverrideMetadata(typeof(PageEncodingOptions), new FrameworkPropertyMetadata(template));
        }

        /// <summary>
        /// Builds the fallback template in code: a template typed for this page whose visual tree
        /// root is a Grid factory, sealed so it cannot be modified once stored in property
        /// metadata.
        /// </summary>
        private static ControlTemplate CreateDefaultControlTemplate()
        {
            ControlTemplate template = null;
            FrameworkElementFactory rootGrid = new FrameworkElementFactory(typeof(Grid), "Grid");

            FrameworkElementFactory labelPageTitle = new FrameworkElementFactory(typeof(Label), "PART_labelPageTitle");

            FrameworkElementFactory labelPageDescription = new FrameworkElementFactory(typeof(Label), "PART_labelPageDescription");

            FrameworkElementFactory labelVideoBitrate = new FrameworkElementFactory(typeof(Label), "PART_labelVideoBitrate");
            FrameworkElementFactory labelVideoFPS = new FrameworkElementFactory(typeof(Label), "PART_labelVideoFPS");
            FrameworkElementFactory labelIFrameInterval = new FrameworkElementFactory(typeof(Label), "PART_labelIFrameInterval");
            FrameworkElementFactory labelVideoSmoothness = new FrameworkElementFactory(typeof(Label), "PART_labelVideoSmoothness");
            FrameworkElementFactory labelVideoResolution = new FrameworkElementFactory(typeof(Label), "PART_labelVideoResolution");
            FrameworkElementFactory labelAudioBitrate = new FrameworkElementFactory(typeof(Label), "PART_labelAudioBitrate");

            template = new ControlTemplate(typeof(PageEncodingOptions));
            template.VisualTree = rootGrid;
            template.Seal();
            return template;
        }

        /// <summary>
        /// Runs each time a template is applied; each new set of parts gets its ranges and handlers
        /// here, and it must run before SetActualValue can find any part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Texts are set here as well as in the languageManager setter, because a manager
            // assigned before the template existed found no parts to label.
            setLanguage();

            Slider sliderVideoBitrate = GetTemplateChild("PART_sliderVideoBitrate") as Slider;
            if (sliderVideoBitrate != null)
            {
                // The Slider coerces Value into 64..25600, so a stored bitrate outside this range
                // is clamped when SetActualValue assigns it; no Ticks collection is set here, so
                // snapping follows the TickFrequency the template leaves on the Slider.
                sliderVideoBitrate.Maximum = 25600;
                sliderVideoBitrate.Minimum = 64;
                sliderVideoBitrate.IsSnapToTickEnabled = true;
                sliderVideoBitrate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
            }

            Slider sliderVideoFPS = GetTemplateChild("PART_sliderVideoFPS") as Slider;
            if (sliderVideoFPS != null)
            {
                // Frame rate is limited to 1..30.
                sliderVideoFPS.Maximum = 30;
                sliderVideoFPS.Minimum = 1;
                sliderVideoFPS.IsSnapToTickEnabled = true;
                sliderVideoFPS.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
            }

            Slider sliderIFrameInterval = GetTemplateChild("PART_sliderIFrameInterval") as Slider;
            if (sliderIFrameInterval != null)
            {
                // The I-frame interval shares the 1..30 range of the frame rate slider.
                sliderIFrameInterval.Maximum = 30;
                sliderIFrameInterval.Minimum = 1;
                sliderIFrameInterval.IsSnapToTickEnabled = true;
                sliderIFrameInterval.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
            }

            Slider sliderVideoSmoothness = GetTemplateChild("PART_sliderVideoSmoothness") as Slider;
            if (sliderVideoSmoothness != null)
            {
                // Snapping is not enabled for smoothness, so its Value can be fractional; Apply
                // truncates it, so 42.7 is stored as 42.
                sliderVideoSmoothness.Maximum = 100;
                sliderVideoSmoothness.Minimum = 1;
                sliderVideoSmoothness.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
            }

            // The resolution slider works on indexes, not pixels: Value 0..10 selects one of the
            // 11 comma-separated labels, and one tick per index with snapping keeps Value whole;
            // index 5, for example, is "320x240".
            RectangleSlider rectangleSliderVideoResolution = GetTemplateChild("PART_rectangleSliderVideoResolution") as RectangleSlider;
            if (rectangleSliderVideoResolution != null)
            {
                rectangleSliderVideoResolution.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
                rectangleSliderVideoResolution.IsSnapToTickEnabled = true;
                rectangleSliderVideoResolution.TicksLabels = "128x96,160x120,176x120,224x176,256x192,320x240,320x480,352x240,448x240,640x240,640x480";
                rectangleSliderVideoResolution.Minimum = 0;
                // Maximum must stay one less than the number of labels so that every index has a
                // label.
                rectangleSliderVideoResolution.Maximum = 10;
                rectangleSliderVideoResolution.Ticks = new DoubleCollection();
                for (int d = 0; d <= 10; d++)
                {
                    rectangleSliderVideoResolution.Ticks.Add(d);
                }
            }

            // Audio bitrate uses the same index scheme with 10 labels and indexes 0..9; index 7
            // gives "128", which Apply parses to the integer 128.
            RectangleSlider rectangleSliderAudioBitrate = GetTemplateChild("PART_rectangleSliderAudioBitrate") as RectangleSlider;
            if (rectangleSliderAudioBitrate != null)
            {
                rectangleSliderAudioBitrate.Maximum = 9;
                rectangleSliderAudioBitrate.Minimum = 0;
                rectangleSliderAudioBitrate.IsSnapToTickEnabled = true;
                rectangleSliderAudioBitrate.TicksLabels = "16,20,32,40,48,64,96,128,256,384";
                rectangleSliderAudioBitrate.Ticks = new DoubleCollection();
                // Using d < 10 yields ticks 0..9, matching the ten labels; the resolution loop
                // uses <= 10 for its eleven labels.
                for (int d = 0; d < 10; d++)
                {
                    rectangleSliderAudioBitrate.Ticks.Add(d);
                }
                rectangleSliderAudioBitrate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_ValueChanged);
            }
            
            // Ok, Apply and Close each get their own handler; Ok chains the other two.
            Button butonOk = GetTemplateChild("PART_butonOk") as Button;
            if (butonOk != null)
            {
                 butonOk.Click += new RoutedEventHandler(butonOk_Click);
            }

            Button butonApply = GetTemplateChild("PART_butonApply") as Button;
            if (butonApply != null)
            {
                butonApply.Click += new RoutedEventHandler(butonApply_Click);
            }

            Button butonClose = GetTemplateChild("PART_butonClose") as Button;
            if (butonClose != null)
            {
                butonClose.Click += new RoutedEventHandler(butonClose_Click);
            }

            // The back button reuses the variable and the Close handler, so Back and Close behave
            // the same: both only raise Exit, without applying anything.
            butonClose = GetTemplateChild("PART_buttonBack") as Button;
            if (butonClose != null)
            {
                butonClose.Click += new RoutedEventHandler(butonClose_Click);
            }

            // Clearing first stops repeated template applications from duplicating entries; these
            // seven names are what Apply stores as ProfileNameEncodeSettings and what
            // SetActualValue matches by ToString, so they must agree with the stored settings.
            ListBox listBoxPresets = GetTemplateChild("PART_listBoxPresets") as ListBox;
            if (listBoxPresets != null)
            {
                listBoxPresets.Items.Clear();
                listBoxPresets.Items.Add("Control");
                listBoxPresets.Items.Add("Drama");
                listBoxPresets.Items.Add("Generic");
                listBoxPresets.Items.Add("Music");
                listBoxPresets.Items.Add("News");
                listBoxPresets.Items.Add("Sitcom");
                listBoxPresets.Items.Add("Sports");
            }

            // The two radio buttons only flip IsManualMode; nothing is saved until Apply or Ok.
            RadioButton radioButtonManual = GetTemplateChild("PART_radiobuttonManual") as RadioButton;
            if (radioButtonManual != null)
            {
                radioButtonManual.Click += new RoutedEventHandler(radiobuttonManual_Click);
            }

            RadioButton radioButtonPresets = GetTemplateChild("PART_radiobuttonPresets") as RadioButton;
            if (radioButtonPresets != null)
            {
                radioButtonPresets.Click += new RoutedEventHandler(radiobuttonPresets_Click);
            }

            // Loaded last so that the ranges, tick labels and preset items above already exist;
            // set earlier, values would be coerced into the Slider's default range, and the label
            // lookups would have no labels to search.
            SetActualValue();


        }

        private void radiobuttonPresets_Click(object sender, RoutedEventArgs e)
        {
            IsManualMode = false;
        }

        private void radiobuttonManual_Click(object sender, RoutedEventArgs e)
        {
            IsManualMode = true;
        }

        /// <summary>
        /// Apply runs before Close, so the settings are written and applied before Exit is raised.
        /// </summary>
        void butonOk_Click(object sender, RoutedEventArgs e)
        {
            butonApply_Click(sender, e);
            butonClose_Click(sender, e);

        }

        /// <summary>
        /// Copies the stored settings of each entry whose ProfileName is "High" into the controls;
        /// entries with other profile names are ignored, and if several entries match, the last
        /// one's values are what remain visible.
        /// </summary>
        public void SetActualValue()
        {
            for (int i = 0; i < PlayersManager.playerEncodeSettings.Length; i++)
            {
                if (PlayersManager.playerEncodeSettings[i].ProfileName == "High")
                {
                    StructPlayerEncodeSettingsXAML settings = PlayersManager.playerEncodeSettings[i];

                    // Any value other than "Manual" selects presets mode, including names that
                    // match no list item.
                    IsManualMode =  PlayersManager.playerEncodeSettings[i].ProfileNameEncodeSettings == "Manual";

                    ListBox listBoxPresets = GetTemplateChild("PART_listBoxPresets") as ListBox;
                    if (listBoxPresets != null)
                    {    
                        // The preset whose text equals the stored name is selected; for "Manual"
                        // or an unknown name nothing matches, and the previous selection stays.
                        for (int j = 0; j < listBoxPresets.Items.Count; j++)
                        {
                            if(listBoxPresets.Items[j].ToString() == settings.ProfileNameEncodeSettings)
                            {
                                listBoxPresets.SelectedIndex = j;
                            }
                        }
                    }
                    
                    Slider sliderVideoBitrate = GetTemplateChild("PART_sliderVideoBitrate") as Slider;
                    if (sliderVideoBitrate != null)
                    {
                        // Values outside the ranges set in OnApplyTemplate are clamped by the
                        // Slider: a stored 30000 shows as 25600, and a later Apply would store
                        // 25600.
                        sliderVideoBitrate.Value = settings.VideoBitrate;
                    }

                    Slider sliderVideoFPS = GetTemplateChild("PART_sliderVideoFPS") as Slider;
                    if (sliderVideoFPS != null)
                    {
                        sliderVideoFPS.Value = settings.FrameRate;
                    }

                    Slider sliderIFrameInterval = GetTemplateChild("PART_sliderIFrameInterval") as Slider;
                    if (sliderIFrameInterval != null)
                    {
                        sliderIFrameInterval.Value = settings.FrameInterval;
                    }

                    Slider sliderVideoSmoothness = GetTemplateChild("PART_sliderVideoSmoothness") as Slider;
                    if (sliderVideoSmoothness != null)
                    {
                        sliderVideoSmoothness.Value = settings.VideoSmoothness;
                    }

                    RectangleSlider rectangleSliderVideoResolution = GetTemplateChild("PART_rectangleSliderVideoResolution") as RectangleSlider;
                    if (rectangleSliderVideoResolution != null)
                    {
                        // The stored resolution is turned into its string form and searched for
                        // among the tick labels, and its index becomes Value; a resolution whose
                        // string is "640x480" lands on index 10, and with no match Value stays
                        // where it was.
                        string strVideoResolution = StructPlayerEncodeSettingsXAML.ConvertToString(settings.VideoResolution);
                        string[] items = rectangleSliderVideoResolution.TicksLabels.Split(',');
                        for (int k = 0; k < items.Length; k++)
                        {
                            if (items[k] == strVideoResolution)
                            {
                                rectangleSliderVideoResolution.Value = k;
                            }
                        }
                    }
                    
                    RectangleSlider rectangleSliderAudioBitrate = GetTemplateChild("PART_rectangleSliderAudioBitrate") as RectangleSlider;
                    if (rectangleSliderAudioBitrate != null)
                    {
                        // The integer bitrate is compared as text, so 96 matches "96" at index 6,
                        // while a value that is not in the list, such as 100, leaves the slider
                        // where it was.
                        string strAudioBitrate = settings.AudioBitrate.ToString();
                        string[] items = rectangleSliderAudioBitrate.TicksLabels.Split(',');
                        for (int k = 0; k < items.Length; k++)
                        {
                            if (items[k] == strAudioBitrate)
                            {
                                rectangleSliderAudioBitrate.Value = k;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Close does not touch the stored settings; edits made since the last Apply stay only in
        /// the controls.
        /// </summary>
        void butonClose_Click(object sender, RoutedEventArgs e)
        {
            OnExit();
        }

        /// <summary>
        /// Writes the controls back into each "High" entry: the profile name first, then each
        /// control's value; controls missing from the template leave their fields unchanged.
        /// </summary>
        void butonApply_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < PlayersManager.playerEncodeSettings.Length; i++)
            {
                if (PlayersManager.playerEncodeSettings[i].ProfileName == "High")
                {
                    StructPlayerEncodeSettingsXAML settings = PlayersManager.playerEncodeSettings[i];

                    if (IsManualMode)
                    {
                        // Manual mode overrides the list: the profile name becomes "Manual"
                        // whatever preset is selected.
                        settings.ProfileNameEncodeSettings = "Manual";

                    }
                    else
                    {

                        ListBox listBoxPresets = GetTemplateChild("PART_listBoxPresets") as ListBox;
                        // In presets mode with no preset selected, the previous profile name is
                        // kept.
                        if (listBoxPresets != null && listBoxPresets.SelectedItem != null)
                        {
                            settings.ProfileNameEncodeSettings = listBoxPresets.SelectedItem.ToString();
                        }
                    }
                    Slider sliderVideoBitrate = GetTemplateChild("PART_sliderVideoBitrate") as Slider;
                    if (sliderVideoBitrate != null)
                    {
                        // Slider values are doubles; the (int) casts truncate toward zero rather
                        // than rounding.
                        settings.VideoBitrate = (int)sliderVideoBitrate.Value;
                    }

                    Slider sliderVideoFPS = GetTemplateChild("PART_sliderVideoFPS") as Slider;
                    if (sliderVideoFPS != null)
                    {
                        settings.FrameRate = (int)sliderVideoFPS.Value;
                    }

                    Slider sliderIFrameInterval = GetTemplateChild("PART_sliderIFrameInterval") as Slider;
                    if (sliderIFrameInterval != null)
                    {
                        settings.FrameInterval = (int)sliderIFrameInterval.Value;
                    }

                    Slider sliderVideoSmoothness = GetTemplateChild("PART_sliderVideoSmoothness") as Slider;
                    if (sliderVideoSmoothness != null)
                    {
                        settings.VideoSmoothness = (int)sliderVideoSmoothness.Value;
                    }

                    RectangleSlider rectangleSliderVideoResolution = GetTemplateChild("PART_rectangleSliderVideoResolution") as RectangleSlider;
                    if (rectangleSliderVideoResolution != null)
                    {
                        // ValueLabel gives the label at the current index, so index 1 is stored as
                        // the resolution converted from "160x120".
                        settings.VideoResolution = StructPlayerEncodeSettingsXAML.ConvertFromString(rectangleSliderVideoResolution.ValueLabel);
                    }

                    RectangleSlider rectangleSliderAudioBitrate = GetTemplateChild("PART_rectangleSliderAudioBitrate") as RectangleSlider;
                    if (rectangleSliderAudioBitrate != null)
                    {
                        // The label text is parsed back to an int, so index 0 gives "16" and then
                        // 16; a label that is not a number would make Convert.ToInt32 throw a
                        // FormatException.
                        settings.AudioBitrate = (System.Convert.ToInt32(rectangleSliderAudioBitrate.ValueLabel));
                    }

                    // The edited settings are written back into slot i before ApplyEncodingOptions
                    // is called; with several "High" entries, the apply call runs once for each.
                    PlayersManager.playerEncodeSettings[i] = settings;

                    PagePlayVideo.PlayersManager.ApplyEncodingOptions();
                }
            }
        }

        void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string name = (e.Source as Slider).Name;
            switch (name)
            {
                case "PART_sliderVideoBitrate":
                    {
                    } break;

                case "PART_sliderVideoFPS":
                    { 
                    } break;

                case "PART_sliderIFrameInterval":
                    { 
                    } break;

                case "PART_sliderVideoSmoothness":
                    { 
                    } break;

                case "PART_rectangleSliderVideoResolution":
                    { 
                    } break;

                case "PART_sliderAudioBitrate":
                    { 
                    } break;


            }
	
        }

        /// <summary>
        /// Relabels the optional parts through languageManager, keyed by this page's name and a
        /// per-part key; it runs from both the languageManager setter and OnApplyTemplate, and does
        /// nothing until a manager is assigned.
        /// </summary>
        public void setLanguage()
        {
            if (languageManager != null)
            {
                // Labels are looked up as TextBlock; a part of any other type with these names
                // yields null from the cast and is left unlabelled.
                TextBlock labelPageTitle = GetTemplateChild("PART_labelPageTitle") as TextBlock;
                if (labelPageTitle != null)
                {
                    labelPageTitle.Text = languageManager.GetNameField("PageEncodingOptions", "LabelPageTitle", "PageTitle");
                }

                TextBlock labelVideoBitrate = GetTemplateChild("PART_labelVideoBitrate") as TextBlock;
                if (labelVideoBitrate != null)
                {
                    labelVideoBitrate.Text = languageManager.GetNameField("PageEncodingOptions", "LabelVideoBitrate", "VideoBitrate");
                }

                TextBlock labelVideoFPS = GetTemplateChild("PART_labelVideoFPS") as TextBlock;
                if (labelVideoFPS != null)
                {
                    labelVideoFPS.Text = languageManager.GetNameField("PageEncodingOptions", "LabelVideoFPS", "VideoFPS");
                }

                TextBlock labelIFrameInterval = GetTemplateChild("PART_labelIFrameInterval") as TextBlock;
                if (labelIFrameInterval != null)
                {
                    labelIFrameInterval.Text = languageManager.GetNameField("PageEncodingOptions", "LabelIFrameInterval", "IFrameInterval");
                }

                TextBlock labelVideoSmoothness = GetTemplateChild("PART_labelVideoSmoothness") as TextBlock;
                if (labelVideoSmoothness != null)
                {
                    labelVideoSmoothness.Text = languageManager.GetNameField("PageEncodingOptions", "LabelVideoSmoothness", "VideoSmoothness");
                }

                TextBlock labelVideoResolution = GetTemplateChild("PART_labelVideoResolution") as TextBlock;
                if (labelVideoResolution != null)
                {
                    labelVideoResolution.Text = languageManager.GetNameField("PageEncodingOptions", "LabelVideoResolution", "VideoResolution");
                }

                TextBlock labelAudioBitrate = GetTemplateChild("PART_labelAudioBitrate") as TextBlock;
                if (labelAudioBitrate != null)
                {
                    labelAudioBitrate.Text = languageManager.GetNameField("PageEncodingOptions", "LabelAudioBitrate", "AudioBitrate");
                }

                Button buttonApply = GetTemplateChild("PART_butonApply") as Button;
                if (buttonApply != null)
                {
                    buttonApply.Content = languageManager.GetNameField("PageEncodingOptions", "buttonApply", "Apply");
                }


                Button butonOk = GetTemplateChild("PART_butonOk") as Button;
                if (butonOk != null)
                {
                    butonOk.Content = languageManager.GetNameField("PageEncodingOptions", "butonOk", "Ok");
                }

                Button buttonClose = GetTemplateChild("PART_butonClose") as Button;
                if (buttonClose != null)
                {
                    buttonClose.Content = languageManager.GetNameField("PageEncodingOptions", "buttonClose", "Cancel");
                }

                // These four action radio buttons are only relabelled here; OnApplyTemplate
                // attaches no handlers to them.
                RadioButton radioButtonLowAction = GetTemplateChild("PART_radioButtonLowAction") as RadioButton;
                if (radioButtonLowAction != null)
                {
                    radioButtonLowAction.Content = languageManager.GetNameField("PageEncodingOptions", "radioButtonLowAction", "Low Action");
                }

                RadioButton radioButtonMediumAction = GetTemplateChild("PART_radioButtonMediumAction") as RadioButton;
                if (radioButtonMediumAction != null)
                {
                    radioButtonMediumAction.Content = languageManager.GetNameField("PageEncodingOptions", "radioButtonMediumAction", "Medium Action");
                }

                RadioButton radioButtonHighAction = GetTemplateChild("PART_radioButtonHighAction") as RadioButton;
                if (radioButtonHighAction != null)
                {
                    radioButtonHighAction.Content = languageManager.GetNameField("PageEncodingOptions", "radioButtonHighAction", "High Action");
                }

                RadioButton radioButtonCustomAction = GetTemplateChild("PART_radioButtonCustomAction") as RadioButton;
                if (radioButtonCustomAction != null)
                {
                    radioButtonCustomAction.Content = languageManager.GetNameField("PageEncodingOptions", "radioButtonCustomAction", "Custom Action");
                }

            }
        }
    }
}
