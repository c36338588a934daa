/*
 * A WPF user control that lists timeline entries and reports their check events to its ancestors
 * as its own routed event. TimelineViewModel holds each entry's layout, text and tri-state checked
 * flag, and only IsChecked sends change notifications. Setting ItemsSource on the panel passes the
 * collection to its DateList element. When TimelineButtonChecked handles an event, it re-raises it
 * as TimelineChecked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace media_transporter2.GUI
{
    public class TimelineViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// These properties raise no PropertyChanged, so bindings see only the values present when
        /// they read them.
        /// </summary>
        public int Id { get; set; }
        public Thickness Margin { get; set; }
        public double Height { get; set; }
        public string Text { get; set; }
        public string Tooltip { get; set; }

        private bool? _isChecked;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Assigning the current value, including null over null, sends no notification.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }

    public partial class TimetablePanel : UserControl
    {
        /// <summary>
        /// With Bubble routing, any ancestor element can handle the event, not only the panel's
        /// direct user.
        /// </summary>
        public static readonly RoutedEvent TimelineCheckedEvent = EventManager.RegisterRoutedEvent("TimelineChecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TimetablePanel));
        public event RoutedEventHandler TimelineChecked
        {
            add { AddHandler(TimelineCheckedEvent, value); }
            remove { RemoveHandler(TimelineCheckedEvent, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<TimelineViewModel>), typeof(TimetablePanel), new PropertyMetadata(null, ItemsSourceChanged));
        public IEnumerable<TimelineViewModel> ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable<TimelineViewModel>; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Passing null here, or a value that is not a collection, leaves DateList with no items.
        /// </summary>
        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TimetablePanel).DateList.ItemsSource = e.NewValue as IEnumerable;
        }

        public TimetablePanel()
        {
            this.InitializeComponent();
        }

        private void TimelineButtonChecked(object sender, RoutedEventArgs e)
        {
            // The incoming args are reused; changing RoutedEvent makes RaiseEvent route them as
            // TimelineChecked from this panel.
            e.RoutedEvent = TimelineCheckedEvent;
            RaiseEvent(e);
        }
    }
}
