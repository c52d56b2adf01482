// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Drawing;

namespace Habanero.Faces.Base
{
    /// <summary>Where a control docks in its parent (the Windows Forms values, free of the Windows Forms assembly).</summary>
    public enum DockStyle { None, Top, Bottom, Left, Right, Fill }

    public enum FormStartPosition { Manual, CenterScreen, WindowsDefaultLocation, WindowsDefaultBounds, CenterParent }

    public enum DialogResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }

    public enum MessageBoxButtons { OK, OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel }

    public enum MessageBoxIcon { None = 0, Error = 16, Question = 32, Warning = 48, Information = 64 }

    /// <summary>A control of the user interface, whatever toolkit draws it.</summary>
    public interface IControlHabanero
    {
        string Name { get; set; }
        string Text { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        Size Size { get; set; }
        Size MinimumSize { get; set; }
        Point Location { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        int TabIndex { get; set; }
        DockStyle Dock { get; set; }
        IControlCollection Controls { get; }
        IControlHabanero Parent { get; }
        bool Focus();
        event EventHandler Click;
        event EventHandler TextChanged;
        event EventHandler Resize;
        event EventHandler VisibleChanged;
    }

    /// <summary>The child controls of a control.</summary>
    public interface IControlCollection : IEnumerable
    {
        int Count { get; }
        IControlHabanero this[int index] { get; }
        void Add(IControlHabanero control);
        void Remove(IControlHabanero control);
        bool Contains(IControlHabanero control);
        void Clear();
    }

    public interface IPanel : IControlHabanero { }

    public interface IUserControlHabanero : IControlHabanero { }

    public interface IGroupBox : IControlHabanero { }

    public interface ISplitter : IControlHabanero { }

    public interface IButton : IControlHabanero
    {
        void PerformClick();
    }

    public interface ILabel : IControlHabanero
    {
        bool AutoSize { get; set; }
        int PreferredWidth { get; }
        Font Font { get; set; }
    }

    public interface ITextBox : IControlHabanero
    {
        bool Multiline { get; set; }
        bool ReadOnly { get; set; }
        bool AcceptsReturn { get; set; }
        void SelectAll();
    }

    public interface IComboBox : IControlHabanero
    {
        IList Items { get; }
        object SelectedItem { get; set; }
        int SelectedIndex { get; set; }
        object SelectedValue { get; set; }
        event EventHandler SelectedIndexChanged;
        event EventHandler SelectedValueChanged;
    }

    public interface ICheckBox : IControlHabanero
    {
        bool Checked { get; set; }
        event EventHandler CheckedChanged;
    }

    public interface IProgressBar : IControlHabanero
    {
        int Minimum { get; set; }
        int Maximum { get; set; }
        int Value { get; set; }
        int Step { get; set; }
        void PerformStep();
        void Increment(int value);
        void ResumeLayout(bool performLayout);
    }

    /// <summary>A window.</summary>
    public interface IFormHabanero : IControlHabanero
    {
        FormStartPosition StartPosition { get; set; }
        DialogResult DialogResult { get; set; }
        DialogResult ShowDialog();
        void Show();
        void Close();
        event EventHandler Closed;
    }

    /// <summary>A row of buttons, each found again by its name.</summary>
    public interface IButtonGroupControl : IControlHabanero
    {
        IButton AddButton(string buttonName);
        IButton AddButton(string buttonName, EventHandler clickHandler);
        IButton AddButton(string name, string buttonText, EventHandler clickHandler);
        IButton this[string buttonName] { get; }
    }

    /// <summary>Creates the controls of the user interface.</summary>
    public interface IControlFactory
    {
        IPanel CreatePanel();
        IUserControlHabanero CreateUserControl();
        IUserControlHabanero CreateUserControl(string name);
        IGroupBox CreateGroupBox();
        IGroupBox CreateGroupBox(string text);
        IButton CreateButton();
        IButton CreateButton(string text);
        IButton CreateButton(string text, EventHandler clickHandler);
        ILabel CreateLabel();
        ILabel CreateLabel(string labelText);
        ILabel CreateLabel(string labelText, bool isBold);
        ITextBox CreateTextBox();
        ITextBox CreateTextBoxMultiLine(int numLines);
        IComboBox CreateComboBox();
        ICheckBox CreateCheckBox();
        ICheckBox CreateCheckBox(bool defaultValue);
        IProgressBar CreateProgressBar();
        ISplitter CreateSplitter();
        IFormHabanero CreateForm();
        IButtonGroupControl CreateButtonGroupControl();
        BorderLayoutManager CreateBorderLayoutManager(IControlHabanero control);
        DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon);

        // Grids and selectors
        IEditableGridControl CreateEditableGridControl();
        IReadOnlyGridControl CreateReadOnlyGridControl();
        IBOComboBoxSelector CreateComboBoxSelector();
        IMultiSelector<T> CreateMultiSelector<T>();

        // Panels, business-object editor forms and trees
        IErrorProvider CreateErrorProvider();
        IDefaultBOEditorForm CreateBOEditorForm(Habanero.Base.IBusinessObject bo, string uiDefName);
        ITreeView CreateTreeView();

        // Wizards
        IWizardControl CreateWizardControl(IWizardController wizardController);
        IWizardForm CreateWizardForm(IWizardController wizardController);

        // Text editors
    }

    /// <summary>The control factory that the program's screens use.</summary>
    public static class GlobalUIRegistry
    {
        public static IControlFactory ControlFactory { get; set; }
    }
}
