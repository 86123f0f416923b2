/*
 * View model for a modal popup dialog that shows a title, a message and a row of buttons, with
 * optional text entry, organization choice or date and time input. The constructor sets the
 * question layout with every optional section collapsed and PressedButton at -1. One Initialize
 * method then adds the buttons and turns on the matching section; buttons are appended to Buttons
 * and never cleared, so calling two initializers gives both sets. Pressing an index button stores
 * its index in PressedButton and closes the dialog through the navigator, and any input stays in
 * the bound properties. Input-dependent variants register callbacks that enable or disable every
 * non-cancel button.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.UI.Framework;
using System.Linq;

namespace VALMEBEX.Update.UI.ViewModel
{
    public class MessageBoxViewModel : ViewModelBase<MessageBoxViewModel>, IPopupViewModel
    {
        string title;
        string messageTitle;
        string message;
        ObservableCollection<ButtonInfo> buttons;
        int pressedButton;
        Visibility isCodingSystemSelectionAvailable;
        Visibility notificationVisibility;
        Visibility questionVisibility;
        string codingSystemSelectionCaption;
        Visibility isTextEntryAvailable;
        string textEntryCaption;
        string enteredText;
        DateTime? selectedDate;
        string selectedTime;
        Visibility dataPickerVisibility;

        /// <summary>
        /// Each item is a Guid plus two strings, bound as the choices of the organization
        /// selection.
        /// </summary>
        ObservableCollection<Tuple<Guid, string, string>> orgItems;
        Tuple<Guid, string, string> selectedOrgItem;
        Visibility organizationHierarchyVisibility;

        public string Title
        {
            get { return title; }
            set {title = value; RaisePropertyChanged(x => x.Title);}
        }

        public string MessageTitle
        {get { return messageTitle; }set {messageTitle = value; RaisePropertyChanged(x => x.MessageTitle);}}

        public string Message
        {
            get { return message; }
            set { message = value; RaisePropertyChanged(x => x.Message); }
        }

        public ObservableCollection<ButtonInfo> Buttons
        {
            get { return buttons; }
            set { buttons = value; RaisePropertyChanged(x => x.Buttons); }
        }

        public int PressedButton
        {
            get { return pressedButton; }
            set { pressedButton = value; RaisePropertyChanged(x => x.PressedButton); }
        }

        public Visibility IsCodingSystemSelectionAvailable
        {
            get { return isCodingSystemSelectionAvailable; }
            set { isCodingSystemSelectionAvailable = value; RaisePropertyChanged(x => x.IsCodingSystemSelectionAvailable); }
        }

        public Visibility NotificationVisibility
        {
            get { return notificationVisibility; }
            set { notificationVisibility = value; RaisePropertyChanged(x => x.NotificationVisibility); }
        }

        public Visibility QuestionVisibility
        {
            get { return questionVisibility; }
            set { questionVisibility = value; RaisePropertyChanged(x => x.QuestionVisibility); }
        }

        public string CodingSystemSelectionCaption
        {
            get { return codingSystemSelectionCaption; }
            set { codingSystemSelectionCaption = value; RaisePropertyChanged(x => x.CodingSystemSelectionCaption); }
        }

        public Visibility IsTextEntryAvailable
        {
            get { return isTextEntryAvailable; }
            set { isTextEntryAvailable = value; RaisePropertyChanged(x => x.IsTextEntryAvailable); }
        }

        public string TextEntryCaption
        {
            get { return textEntryCaption; }
            set { textEntryCaption = value; RaisePropertyChanged(x => x.TextEntryCaption); }
        }

        public string EnteredText
        {
            get { return enteredText; }
            set { enteredText = value; RaisePropertyChanged(x => x.EnteredText); }
        }

        public DateTime? SelectedDate
        {
            get { return selectedDate; }
            set { selectedDate = value; RaisePropertyChanged(x => x.SelectedDate); }
        }

        public string SelectedTime
        {
            get { return selectedTime; }
            set { selectedTime = value; RaisePropertyChanged(x => x.SelectedTime); }
        }

        public Visibility DataPickerVisibility
        {
            get { return dataPickerVisibility; }
            set { dataPickerVisibility = value; RaisePropertyChanged(x => x.DataPickerVisibility); }
        }

        public ObservableCollection<Tuple<Guid, string, string>> OrgItems
        {
            get { return orgItems; }
            set { orgItems = value; RaisePropertyChanged(x => x.OrgItems); }
        }

        public Tuple<Guid, string, string> SelectedOrgItem
        {
            get { return selectedOrgItem; }
            set { selectedOrgItem = value; RaisePropertyChanged(x => x.SelectedOrgItem); }
        }

        public Visibility OrganizationHierarchyVisibility
        {
            get { return organizationHierarchyVisibility; }
            set { organizationHierarchyVisibility = value; RaisePropertyChanged(x => x.OrganizationHierarchyVisibility); }
        }

        readonly IViewNavigator navigator;
        readonly IClock clock;

        public MessageBoxViewModel(IViewNavigator navigator, IClock clock)
        {
            this.navigator = navigator;
            this.clock = clock;

            Title = I18N.MessageBoxTitle;
            Buttons = new ObservableCollection<ButtonInfo>();
            IsCodingSystemSelectionAvailable = Visibility.Collapsed;
            IsTextEntryAvailable = Visibility.Collapsed;
            // -1 means no button has been pressed; it stays -1 if the dialog closes through the
            // date OK action, which never sets it.
            PressedButton = -1;
            QuestionVisibility = Visibility.Visible;
            NotificationVisibility = Visibility.Collapsed;
            DataPickerVisibility = Visibility.Collapsed;
            OrganizationHierarchyVisibility = Visibility.Collapsed;
            // Only the designer gets the sample text and three buttons; at run time Buttons starts
            // empty until an Initialize method fills it.
            if (IsInDesignMode)
            {
                MessageTitle = "Medicine has been discontinued in the past.";
                Message = "A potentially very long message. bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh.  bleh bleh bleh. ";
                AddButton("Do nothing", 0, false, false);
                AddButton("Wait for it", 1, true, false);
                AddButton("Hello there", 2, false, true);
            }
        }

        /// <summary>
        /// Switches to the notification layout with a single OK button at index 0, so a pressed OK
        /// leaves PressedButton at 0.
        /// </summary>
        public void InitializeForNotification(string msgTitle, string msg)
        {
            QuestionVisibility = Visibility.Collapsed;
            NotificationVisibility = Visibility.Visible;
            MessageTitle = msgTitle;
            Message = msg;
            AddButton(I18N.UiOkButton, 0, true, false);
        }

        /// <summary>
        /// Button i gets index i and is the default or cancel button when its index matches.
        /// Example: btns "Yes","No" with default 0 and cancel 1 makes Yes the default and No the
        /// cancel button; an index outside the array, such as -1, marks no button.
        /// </summary>
        public void Initialize(string msgTitle, string msg, int defaultButtonIdx, int cancelButtonIdx, params string[] btns)
        {
            MessageTitle = msgTitle;
            Message = msg;
            for (var i = 0; i < btns.Length; i++)
            {
                AddButton(btns[i], i, defaultButtonIdx == i, cancelButtonIdx == i);
            }
        }

        public void InitializeForTextEntry(string msgTitle, string msg, string entryCaption, int defaultButtonIdx, int cancelButtonIdx, string[] btns)
        {
            Initialize(msgTitle, msg, defaultButtonIdx, cancelButtonIdx, btns);
            TextEntryCaption = entryCaption;
            IsTextEntryAvailable = Visibility.Visible;

            // ExecuteNow runs the check right away, so with empty or whitespace-only text every
            // non-cancel button starts disabled and is enabled only once text is entered.
            CallbackFor(x => x.EnteredText)
                .Is(() =>
                {
                    var textNotEmpty = !string.IsNullOrWhiteSpace(EnteredText);
                    EnableOrDisableAllButtonsButCancel(textNotEmpty);
                })
                .ExecuteNow();
        }

        /// <summary>
        /// Toggles every button whose IsCancel is false; with no cancel button, all buttons are
        /// toggled.
        /// </summary>
        private void EnableOrDisableAllButtonsButCancel(bool enabled)
        {
            foreach (var button in Buttons.Where(button => !button.IsCancel))
            {
                button.IsEnabled = enabled;
            }
        }

        public void InitializeWithAQuestionAndOkCancelButton(string msgTitle, string msg)
        {
            Message = msg;
            MessageTitle = msgTitle;
            AddButton(I18N.UiOkButton, 0, true, false);
            AddButton(I18N.UiCancelButton, 1, false, true);
        }

        /// <summary>
        /// The items collection is used as given, not copied. OK at index 0 stays disabled until an
        /// item is selected, and Cancel at index 1 is always enabled.
        /// </summary>
        public void InitializeAsOrganizationComboBox(ObservableCollection<Tuple<Guid, string, string>> items, string msgTitle, string msg)
        {
            Message = msg;
            MessageTitle = msgTitle;
            OrgItems = items;
            AddButton(I18N.UiOkButton, 0, true, false);
            AddButton(I18N.UiCancelButton, 1, false, true);
            OrganizationHierarchyVisibility = Visibility.Visible;
            CallbackFor(x => x.SelectedOrgItem)
                .Is(() => EnableOrDisableAllButtonsButCancel(SelectedOrgItem != null))
                .ExecuteNow();
        }

        /// <summary>
        /// OK uses the Action overload, so it runs PreparingDate instead of recording an index,
        /// while Cancel sets PressedButton to 1. The date defaults to the clock's today and the
        /// time to "00:00". The rules feed validation messages, and the two callbacks, run once
        /// now, keep OK enabled only while both values pass.
        /// </summary>
        public void InitializeForSelectingADate(string msgTitle, string msg, DateTime? initialDate)
        {
            QuestionVisibility = Visibility.Collapsed;
            NotificationVisibility = Visibility.Visible;
            MessageTitle = msgTitle;
            Message = msg;
            SelectedDate = initialDate ?? clock.Today;
            SelectedTime = "00:00";
            DataPickerVisibility = Visibility.Visible;
            AddButton(I18N.UiOkButton, PreparingDate, true, false);
            AddButton(I18N.UiCancelButton, 1, false, true);
            RuleFor(x => x.SelectedDate).Must(x => x <= clock.Today).WithMessage(I18N.MessageBoxDateValidation);
            RuleFor(x => x.SelectedTime).Must(ValidTime).WithMessage(I18N.MessageBoxTimeValidation);
            CallbackFor(x => x.SelectedDate).Is(EnableOrDisableOkDependingOnDateTimeValidation).ExecuteNow();
            CallbackFor(x => x.SelectedTime).Is(EnableOrDisableOkDependingOnDateTimeValidation).ExecuteNow();
        }

        /// <summary>
        /// OK is disabled when no date is set, the date is after the clock's today, or the time
        /// does not parse. Example: tomorrow's date or a time of "25:00" disables it, while today
        /// with "09:15" enables it.
        /// </summary>
        private void EnableOrDisableOkDependingOnDateTimeValidation()
        {
            if (!SelectedDate.HasValue || (SelectedDate.Value > clock.Today || !ValidTime(SelectedTime)))
            {
                EnableOrDisableAllButtonsButCancel(false);
            }
            else
            {
                EnableOrDisableAllButtonsButCancel(true);
            }
        }

        /// <summary>
        /// Used only for the date dialog's OK button, where the action replaces the usual
        /// record-index-and-close behavior.
        /// </summary>
        private void AddButton(string buttonTitle, Action action, bool isDefault, bool isCancel)
        {
            Buttons.Add(new ButtonInfo { Title = buttonTitle, Command = new ActionCommand(action), IsDefault = isDefault, IsCancel = isCancel, IsEnabled = true });
        }

        /// <summary>
        /// Null or whitespace is rejected before parsing. Any other string counts as valid exactly
        /// when Convert.ToDateTime parses it with the current culture without a FormatException.
        /// </summary>
        private bool ValidTime(string timeString)
        {
            if (string.IsNullOrWhiteSpace(timeString))
                return false;

            try
            {
                Convert.ToDateTime(timeString);
            }
            catch(FormatException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The lambda captures this call's buttonIndex, so each button reports its own index. Every
        /// button starts enabled until a callback changes it.
        /// </summary>
        private void AddButton(string buttonTitle, int buttonIndex, bool isDefault, bool isCancel)
        {
            Buttons.Add(new ButtonInfo { Title = buttonTitle, Command = new ActionCommand(() => ButtonPressed(buttonIndex)), IsDefault = isDefault, IsCancel = isCancel, IsEnabled = true});
        }

        /// <summary>
        /// The index is stored before closing, so it is already set when the navigator closes the
        /// dialog.
        /// </summary>
        private void ButtonPressed(int idx)
        {
            PressedButton = idx;
            navigator.Close(this);
        }

        /// <summary>
        /// With no date set, this does nothing and the dialog stays open; that state also keeps OK
        /// disabled.
        /// </summary>
        private void PreparingDate()
        {
            if (SelectedDate != null)
            {
                // Read as ValidTime accepts it, so a time such as "2:30 PM" passes here too.
                var time = Convert.ToDateTime(SelectedTime).TimeOfDay;
                // Adds the time of day to the selected date; for example, a date at midnight with
                // "14:30" becomes 14:30 on that day. The combined value then remains in
                // SelectedDate after the dialog closes.
                SelectedDate = SelectedDate.Value.Add(time);
                navigator.Close(this);
            }
        }
    }
}
