/*
 * Displays the progress of one IReportCreationJob and forwards its Cancel and Details buttons to
 * that job. When the DataContext becomes a job, the control stores it, resets the status fields
 * and subscribes to the job's PropertyChanged. A "Status" change resets the status fields and
 * refreshes the percentage text, a "Progress" change refreshes only the percentage, and other
 * property names are ignored. Each displayed value is a property that raises PropertyChanged, so
 * XAML bindings on this control update.
 */
using BusinessLogic;
using BusinessLogic.Interfaces;
using Localization;
using log4net;
using Sentry;
using Settings;
using Settings.Interfaces;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using Styles = FenleNexStyles.UIDefines;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static System.Net.WebRequestMethods;
using Application = System.Windows.Application;
using System.Windows.Resources;
using System.ComponentModel.DataAnnotations;

namespace FenleNex.Controls
{
    public partial class ProgressEntity : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BitmapImage SourceNodeImage { get; private set; }
        /// <summary>
        /// Assigned in ProgressEntity_DataContextChanged and null until a job arrives there.
        /// </summary>
        public IReportCreationJob ReportCreationJob { get; private set; }       
        private ProgressIndicationType? m_ProgressType;
        private string m_ETA;
        private string m_StatusInformation; 
        private bool m_InfoLinkActive;
        private bool m_EllipsisVisible;

        #region ReSharper Disable
        //resharper disable not accessed field
        private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        //resharper enable not accessed field
        #endregion

        #region Public properties
        public string ETA
        {
            get { return m_ETA; }
            set
            {
                m_ETA = value;
                NotifyPropertyChanged("ETA");
            }
        }
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, unlike the other setters
        /// here.
        /// </summary>
        public string StatusInformation
        {
            get
            {
                return m_StatusInformation;
            }
            set
            {
                if (m_StatusInformation != value)
                {
                    m_StatusInformation = value;
                    NotifyPropertyChanged("StatusInformation");
                }
            }
        }

        public bool InfoLinkActive
        {
            get
            {
                return m_InfoLinkActive;
            }
            set
            {
                m_InfoLinkActive = value;
                NotifyPropertyChanged("InfoLinkActive");
            }
        }
        public bool EllipsisVisible
        {
            get { return m_EllipsisVisible; }
            set
            {
                m_EllipsisVisible = value;
                NotifyPropertyChanged("EllipsisVisible");
            }
        }


        #endregion

        #region Constructors
        public ProgressEntity()
        {
            InitializeComponent();

            DataContextChanged += ProgressEntity_DataContextChanged;
        }

        /// <summary>
        /// Assumes the DataContext is an IReportCreationJob implementing INotifyPropertyChanged;
        /// anything else, such as null or the disconnected item a removed job leaves, is skipped.
        /// The previous job is let go first. Cancel and Details also depend on ReportCreationJob
        /// being set here.
        /// </summary>
        private void ProgressEntity_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old job is released before the type check, so a job replaced by null or a
            // placeholder item still stops sending events to this control.
            if (e.OldValue is INotifyPropertyChanged oldJob) oldJob.PropertyChanged -= ReportCreationJob_PropertyChanged;
            if (!(DataContext is IReportCreationJob)) return;

            this.ReportCreationJob = this.DataContext as IReportCreationJob;
            // Status fields are reset before subscribing; ETA stays null until the job raises
            // "Status" or "Progress".
            SetStatusInformation();

            // Subscribed after the old job was released at the top, so only the current job drives
            // updates.
            ReportCreationJob.PropertyChanged += ReportCreationJob_PropertyChanged;
        }

        private void ReportCreationJob_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == null) return;
            // Property names are matched as literal strings against what the job raises.
            switch (e.PropertyName)
            {
                case "Status":
                    SetStatusInformation();
                    SetETA();
                    break;

                case "Progress":
                    SetETA();
                    break;
            }
        }
        #endregion

        private void SetETA()
        {
            // Holds the job's progress followed by a percent sign; for example, Progress 42 gives
            // "42%".
            ETA = $"{ReportCreationJob.Progress}%";
        }
        private void SetStatusInformation()
        {
            // On every call, the link goes inactive, the ellipsis is hidden and the text is
            // emptied, whatever the job's status.
            InfoLinkActive = false;
            EllipsisVisible = false;
            StatusInformation = string.Empty;           

        }

        private void ButtonCancelClick(object sender, RoutedEventArgs e)
        {
            // Relies on ReportCreationJob having been set in ProgressEntity_DataContextChanged.
            ReportCreationJob.Cancel();
        }
        private void ButtonDetailsClick(object sender, RoutedEventArgs e)
        {
            ReportCreationJob.Show();
        }

        private void TextStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TextETA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region IDisposable 

        public void Dispose()
        {
        }
        #endregion

        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
    }
}
