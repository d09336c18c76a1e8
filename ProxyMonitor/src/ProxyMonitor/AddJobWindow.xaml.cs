/*
 * Provides a window for adding a job by hand: it reads the typed ID, state, alias, device ID,
 * progress and error code, builds a JobData from them plus fixed constants, and either puts it at
 * the front of the shared job list or copies it onto the equal item already there. The list is the
 * same collection the caller passes in, so changes appear wherever that collection is bound.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using TaskType = Pritatro.Common.GuiWcfContract.GuiStatusInfo.TaskType;
using Pritatro.Common.GuiWcfContract;
using GuiState = Pritatro.Common.GuiWcfContract.GuiStatusInfo.GuiState;

namespace ProxyMonitor
{
    /// <summary>
    /// Interaction logic for AddJobWindow.xaml
    /// </summary>
    public partial class AddJobWindow : Window
    {
        /// <summary>
        /// Lists the GuiState names; GetGUIData parses comboBox_state.SelectedItem back into a
        /// GuiState, ignoring case.
        /// </summary>
        public string[] EnumItemNames
        {
            get
            {
                return Enum.GetNames(typeof(GuiState));
            }
        }
        private ObservableCollection<JobData> jobItemList;
        private GuiState state = GuiState.Start;
        /// <summary>
        /// These fields persist across clicks, so an empty ID, progress or error-code box reuses
        /// the last parsed value (Guid.Empty or 0 on the first click).
        /// </summary>
        private Guid id;
        private string alias = string.Empty;
        private string deviceId = string.Empty;
        private int progress;
        private int errorCode;

        public AddJobWindow(ObservableCollection<JobData> list)
        {
            InitializeComponent();
            jobItemList = list;
        }

        /// <summary>
        /// Guid.Parse and Convert.ToInt32 throw FormatException on bad text, and button1_Click
        /// catches it. Fields parsed before the failing box have already been updated by then.
        /// </summary>
        private void GetGUIData()
        {
            if (!string.IsNullOrEmpty(textBox_ID.Text))
            {
                id = Guid.Parse(textBox_ID.Text);
            }

            state = (GuiState)Enum.Parse(typeof(GuiState), (string)comboBox_state.SelectedItem, true);
            alias = textBox_Alias.Text;
            deviceId = textBox_DeviceId.Text;

            if (!string.IsNullOrEmpty(textBox_Progress.Text))
            {
                progress = Convert.ToInt32(textBox_Progress.Text, CultureInfo.CurrentCulture);
            }

            if (!string.IsNullOrEmpty(textBox6_ErrorCode.Text))
            {
                errorCode = Convert.ToInt32(textBox6_ErrorCode.Text, CultureInfo.CurrentCulture);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GetGUIData();
            }
            catch (FormatException ex)
            {
                MessageBox.Show(this, ex.Message);
                return;
            }

            // A new random GUID string is generated on every click. All other arguments after
            // errorCode except deviceId are fixed constants.
            JobData newItem = new JobData(id,
                state,
                alias,
                Guid.NewGuid().ToString(),
                this.progress,
                this.errorCode,
                DateTime.UtcNow, new DateTime(2011, 1, 1, 1, 0, 0, 0), new DateTime(2010, 1, 1, 1, 0, 0, 0), deviceId, ConnectionMethod.USB_CDC, TaskType.SwitchOver, "1234567890", "For Test",
                2, false, "");

            // Add it to list if not exist. Otherwise copy it!
            if (!jobItemList.Contains(newItem))
            {
                ((AsyncObservableCollection<JobData>)jobItemList).Insert(0, newItem);
            }
            else
            {
                // Finds the equal item by JobData's own equality and overwrites its values in
                // place, so the list keeps the existing instance.
                int index = jobItemList.IndexOf(newItem);
                newItem.CopyTo(jobItemList[index]);
            }
        }
    }
}
