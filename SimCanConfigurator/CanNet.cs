/*
 * Edits one CAN net's mode and number through two drop-down lists and reports user changes back to
 * the caller. Init copies the element's values into the lists and stores two callbacks. Bind ties
 * each list's Text to the element's mode and net. A committed number choice reports the new
 * display name and then the property, while a mode choice reports only the property.
 */
using System;
using System.Windows.Forms;
using DrasaBex;
using NewGUI;
using System.Collections.Generic;

namespace SimCanConfigurator
{
    public partial class CanNet : UserControl, ICanNet, ICanBindNet
    {
        /// <summary>
        /// Set only by Init and null before it, so the selection handlers check for null.
        /// </summary>
        private CanNetNameChangedHandler nameChangedHandler;
        private PropertyChangedHandler propertyChangedHandler;

        /// <summary>
        /// Element passed to Init, exposed read-only through CanNetElement.
        /// </summary>
        private SIMCANCAN canNetElement;

        public CanNet()
        {
            InitializeComponent();
        }

        public SIMCANCAN CanNetElement
        {
            get { return canNetElement; }
        }

        public void Bind(SIMCANCAN can)
        {
            // OnPropertyChanged writes the element as soon as Text changes, without waiting for
            // validation.
            modeComboBox.DataBindings.Add("Text", can, "mode", false, DataSourceUpdateMode.OnPropertyChanged);
            numberComboBox.DataBindings.Add("Text", can, "net", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        public string GetModeString()
        {
            return modeComboBox.Text;
        }

        public void Init(SIMCANCAN can, CanNetNameChangedHandler nameChangedHandler, PropertyChangedHandler propertyChangedHandler)
        {
            numberComboBox.SelectedItem = can.net;
            modeComboBox.SelectedItem = can.mode;
            // A mode that is neither "standard" nor "extended", such as null, leaves no selection,
            // so the element itself is reset to the default.
            if (modeComboBox.SelectedItem == null)
            {
                //Default value
                can.mode = "standard";
                modeComboBox.SelectedItem = can.mode;
            }

            canNetElement = can;
            this.nameChangedHandler = nameChangedHandler;
            this.propertyChangedHandler = propertyChangedHandler;
        }

        public string GetName()
        {
            // For example, a selected "3" gives "CAN 3".
            return "CAN " + numberComboBox.Text;
        }

        public void SetCanNumberItems(List<string> canNumbers)
        {
            // The current number is added to the caller's list, which changes that list in place,
            // so the control's own net stays selectable. Needs a selection, since ToString is
            // called on it. The sort is by string, so "10" would come before "2". The old
            // selection is restored by value equality after the items are replaced.
            object selectedItem = numberComboBox.SelectedItem;
            canNumbers.Add(numberComboBox.SelectedItem.ToString());
            canNumbers.Sort();
            numberComboBox.Items.Clear();
            numberComboBox.Items.AddRange(canNumbers.ToArray());
            numberComboBox.SelectedItem = selectedItem;
        }

        private void numberComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The name callback runs before the property callback.
            if (nameChangedHandler != null)
                nameChangedHandler(GetName());
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "number");
        }
        private void modeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "mode");
        }
    }
}
