// Stand-in for Telerik's RadCalendar: a title, a row of day names and the days of the month (or of
// the week) that holds DisplayDate, with each day's appointments marked as shapes. Tapping a day
// selects it; a swipe moves DisplayDate a month (or week) on or back and raises DisplayDateChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadCalendar : ContentView
    {
        public static readonly BindableProperty AppointmentsSourceProperty =
            BindableProperty.Create(nameof(AppointmentsSource), typeof(IEnumerable), typeof(RadCalendar), null,
                propertyChanged: OnAppointmentsSourceChanged);

        public static readonly BindableProperty DisplayDateProperty =
            BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(RadCalendar), default(DateTime),
                propertyChanged: OnDisplayDateChanged, defaultValueCreator: bindable => DateTime.Today);

        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RadCalendar), null, propertyChanged: Rebuild);

        public static readonly BindableProperty ViewModeProperty =
            BindableProperty.Create(nameof(ViewMode), typeof(CalendarViewMode), typeof(RadCalendar), CalendarViewMode.Month, propertyChanged: Rebuild);

        public static readonly BindableProperty GridLinesColorProperty =
            BindableProperty.Create(nameof(GridLinesColor), typeof(Color), typeof(RadCalendar), Color.Default, propertyChanged: Rebuild);

        /// <summary>
        /// This stub only stores this value and never reads it, so no screens open; in Telerik's
        /// calendar it turns on the built-in screens for adding and editing appointments.
        /// </summary>
        public static readonly BindableProperty SchedulingUiEnabledProperty =
            BindableProperty.Create(nameof(SchedulingUiEnabled), typeof(bool), typeof(RadCalendar), false);

        public static readonly BindableProperty TitleHeightProperty =
            BindableProperty.Create(nameof(TitleHeight), typeof(double), typeof(RadCalendar), 40d, propertyChanged: Rebuild);

        public static readonly BindableProperty AppointmentsStyleProperty =
            BindableProperty.Create(nameof(AppointmentsStyle), typeof(CalendarAppointmentsStyle), typeof(RadCalendar), null, propertyChanged: Rebuild);

        public static readonly BindableProperty TitleCellStyleProperty = CreateCellStyleProperty(nameof(TitleCellStyle));
        public static readonly BindableProperty DayNameCellStyleProperty = CreateCellStyleProperty(nameof(DayNameCellStyle));
        public static readonly BindableProperty DayCellStyleProperty = CreateCellStyleProperty(nameof(DayCellStyle));
        public static readonly BindableProperty WeekendCellStyleProperty = CreateCellStyleProperty(nameof(WeekendCellStyle));
        public static readonly BindableProperty TodayCellStyleProperty = CreateCellStyleProperty(nameof(TodayCellStyle));
        public static readonly BindableProperty SelectedCellStyleProperty = CreateCellStyleProperty(nameof(SelectedCellStyle));

        public RadCalendar()
        {
            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeLeft.Swiped += (sender, e) => MoveDisplayDate(1);
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeRight.Swiped += (sender, e) => MoveDisplayDate(-1);
            GestureRecognizers.Add(swipeLeft);
            GestureRecognizers.Add(swipeRight);
            Rebuild();
        }

        public event EventHandler<ValueChangedEventArgs<object>> DisplayDateChanged;

        public IEnumerable AppointmentsSource
        {
            get => (IEnumerable)GetValue(AppointmentsSourceProperty);
            set => SetValue(AppointmentsSourceProperty, value);
        }

        public DateTime DisplayDate
        {
            get => (DateTime)GetValue(DisplayDateProperty);
            set => SetValue(DisplayDateProperty, value);
        }

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public CalendarViewMode ViewMode
        {
            get => (CalendarViewMode)GetValue(ViewModeProperty);
            set => SetValue(ViewModeProperty, value);
        }

        public Color GridLinesColor
        {
            get => (Color)GetValue(GridLinesColorProperty);
            set => SetValue(GridLinesColorProperty, value);
        }

        public bool SchedulingUiEnabled
        {
            get => (bool)GetValue(SchedulingUiEnabledProperty);
            set => SetValue(SchedulingUiEnabledProperty, value);
        }

        public double TitleHeight
        {
            get => (double)GetValue(TitleHeightProperty);
            set => SetValue(TitleHeightProperty, value);
        }

        public CalendarAppointmentsStyle AppointmentsStyle
        {
            get => (CalendarAppointmentsStyle)GetValue(AppointmentsStyleProperty);
            set => SetValue(AppointmentsStyleProperty, value);
        }

        public CalendarCellStyle TitleCellStyle
        {
            get => (CalendarCellStyle)GetValue(TitleCellStyleProperty);
            set => SetValue(TitleCellStyleProperty, value);
        }

        public CalendarCellStyle DayNameCellStyle
        {
            get => (CalendarCellStyle)GetValue(DayNameCellStyleProperty);
            set => SetValue(DayNameCellStyleProperty, value);
        }

        public CalendarCellStyle DayCellStyle
        {
            get => (CalendarCellStyle)GetValue(DayCellStyleProperty);
            set => SetValue(DayCellStyleProperty, value);
        }

        public CalendarCellStyle WeekendCellStyle
        {
            get => (CalendarCellStyle)GetValue(WeekendCellStyleProperty);
            set => SetValue(WeekendCellStyleProperty, value);
        }

        public CalendarCellStyle TodayCellStyle
        {
            get => (CalendarCellStyle)GetValue(TodayCellStyleProperty);
            set => SetValue(TodayCellStyleProperty, value);
        }

        public CalendarCellStyle SelectedCellStyle
        {
            get => (CalendarCellStyle)GetValue(SelectedCellStyleProperty);
            set => SetValue(SelectedCellStyleProperty, value);
        }

        private static BindableProperty CreateCellStyleProperty(string name) =>
            BindableProperty.Create(name, typeof(CalendarCellStyle), typeof(RadCalendar), null, propertyChanged: Rebuild);

        private static void Rebuild(BindableObject bindable, object oldValue, object newValue) => ((RadCalendar)bindable).Rebuild();

        private static void OnAppointmentsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (RadCalendar)bindable;
            if (oldValue is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= calendar.OnAppointmentsChanged;
            }

            if (newValue is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += calendar.OnAppointmentsChanged;
            }

            calendar.Rebuild();
        }

        private static void OnDisplayDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (RadCalendar)bindable;
            calendar.Rebuild();
            calendar.DisplayDateChanged?.Invoke(calendar, new ValueChangedEventArgs<object>(oldValue, newValue));
        }

        private void OnAppointmentsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        private void MoveDisplayDate(int direction)
        {
            DisplayDate = ViewMode == CalendarViewMode.Week
                ? DisplayDate.AddDays(7 * direction)
                : DisplayDate.AddMonths(direction);
        }

        private void Rebuild()
        {
            var format = CultureInfo.CurrentCulture.DateTimeFormat;
            var displayDate = DisplayDate.Date;
            var firstShown = displayDate;
            var weeks = 1;
            if (ViewMode == CalendarViewMode.Month)
            {
                firstShown = new DateTime(displayDate.Year, displayDate.Month, 1);
            }

            var lead = ((int)firstShown.DayOfWeek - (int)format.FirstDayOfWeek + 7) % 7;
            firstShown = firstShown.AddDays(-lead);
            if (ViewMode == CalendarViewMode.Month)
            {
                weeks = (lead + DateTime.DaysInMonth(displayDate.Year, displayDate.Month) + 6) / 7;
            }

            var grid = new Grid { RowSpacing = 1, ColumnSpacing = 1, BackgroundColor = GridLinesColor };
            grid.RowDefinitions.Add(new RowDefinition { Height = TitleHeight });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            for (var column = 0; column < 7; column++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var dayName = format.AbbreviatedDayNames[((int)format.FirstDayOfWeek + column) % 7];
                grid.Children.Add(CreateCell(dayName, null, DayNameCellStyle), column, 1);
            }

            grid.Children.Add(CreateCell(displayDate.ToString("MMMM yyyy", format), null, TitleCellStyle), 0, 7, 0, 1);

            var appointments = AppointmentsSource?.OfType<Appointment>().ToList() ?? new List<Appointment>();
            for (var week = 0; week < weeks; week++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                for (var column = 0; column < 7; column++)
                {
                    var day = firstShown.AddDays(week * 7 + column);
                    var dayAppointments = appointments.Where(a => a.StartDate.Date <= day && day <= a.EndDate.Date).ToList();
                    var isWeekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
                    var cell = CreateCell(day.Day.ToString(format), dayAppointments,
                        DayCellStyle,
                        isWeekend ? WeekendCellStyle : null,
                        day == DateTime.Today ? TodayCellStyle : null,
                        day == SelectedDate?.Date ? SelectedCellStyle : null);
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) => SelectedDate = day;
                    cell.GestureRecognizers.Add(tap);
                    grid.Children.Add(cell, column, week + 2);
                }
            }

            Content = grid;
        }

        // The styles go from the least to the most specific; each value comes from the last style
        // that sets it.
        private View CreateCell(string text, IList<Appointment> appointments, params CalendarCellStyle[] styles)
        {
            T Pick<T>(BindableProperty property, T fallback)
            {
                var style = styles.LastOrDefault(s => s != null && s.IsSet(property));
                return style == null ? fallback : (T)style.GetValue(property);
            }

            var label = new Label
            {
                Text = text,
                TextColor = Pick(CalendarCellStyle.TextColorProperty, Color.Default),
                HorizontalTextAlignment = Pick(CalendarCellStyle.HorizontalTextAlignmentProperty, TextAlignment.Center),
                VerticalTextAlignment = Pick(CalendarCellStyle.VerticalTextAlignmentProperty, TextAlignment.Center)
            };
            var fontSize = Pick(CalendarCellStyle.FontSizeProperty, 0d);
            if (fontSize > 0)
            {
                label.FontSize = fontSize;
            }

            var inner = new Grid { BackgroundColor = Pick(CalendarCellStyle.BackgroundColorProperty, Color.Default) };
            inner.Children.Add(label);
            if (appointments?.Count > 0)
            {
                var shapesStyle = AppointmentsStyle ?? new CalendarAppointmentsStyle();
                // Ellipses at the bottom of the cell, one per appointment.
                var shapes = new StackLayout
                {
                    Orientation = shapesStyle.ShapesOrientation,
                    Padding = shapesStyle.Padding,
                    Spacing = 1,
                    HorizontalOptions = new LayoutOptions(shapesStyle.ShapesHorizontalLocation, false),
                    VerticalOptions = LayoutOptions.End
                };
                foreach (var appointment in appointments)
                {
                    shapes.Children.Add(new BoxView
                    {
                        Color = appointment.Color,
                        WidthRequest = shapesStyle.ShapeSize.Width,
                        HeightRequest = shapesStyle.ShapeSize.Height,
                        CornerRadius = Math.Min(shapesStyle.ShapeSize.Width, shapesStyle.ShapeSize.Height) / 2
                    });
                }

                inner.Children.Add(shapes);
            }

            return new ContentView
            {
                Padding = Pick(CalendarCellStyle.BorderThicknessProperty, default(Thickness)),
                BackgroundColor = Pick(CalendarCellStyle.BorderColorProperty, Color.Default),
                Content = inner
            };
        }
    }
}
