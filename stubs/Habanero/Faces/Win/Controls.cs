// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Habanero.Faces.Base;
using DockStyle = Habanero.Faces.Base.DockStyle;

namespace Habanero.Faces.Win
{
    /// <summary>Converts between Habanero's dock styles and those of Windows Forms.</summary>
    public static class DockStyleWin
    {
        public static System.Windows.Forms.DockStyle GetDockStyle(DockStyle dockStyle)
        {
            return (System.Windows.Forms.DockStyle) Enum.Parse(typeof (System.Windows.Forms.DockStyle), dockStyle.ToString());
        }

        public static DockStyle GetDockStyle(System.Windows.Forms.DockStyle dockStyle)
        {
            return (DockStyle) Enum.Parse(typeof (DockStyle), dockStyle.ToString());
        }
    }

    /// <summary>The child controls of a Windows Forms control.</summary>
    public class ControlCollectionWin : IControlCollection
    {
        private readonly Control.ControlCollection _controls;

        public ControlCollectionWin(Control.ControlCollection controls)
        {
            _controls = controls;
        }

        public int Count { get { return _controls.Count; } }

        public IControlHabanero this[int index] { get { return (IControlHabanero) _controls[index]; } }

        public void Add(IControlHabanero control) { _controls.Add((Control) control); }

        public void Remove(IControlHabanero control) { _controls.Remove((Control) control); }

        public bool Contains(IControlHabanero control) { return _controls.Contains((Control) control); }

        public void Clear() { _controls.Clear(); }

        public IEnumerator GetEnumerator() { return _controls.GetEnumerator(); }
    }

    public class UserControlWin : UserControl, IUserControlHabanero
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class PanelWin : Panel, IPanel
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class GroupBoxWin : GroupBox, IGroupBox
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class SplitterWin : Splitter, ISplitter
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class ButtonWin : Button, IButton
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class LabelWin : Label, ILabel
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class TextBoxWin : TextBox, ITextBox
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class ComboBoxWin : ComboBox, IComboBox
    {
        IList IComboBox.Items { get { return Items; } }
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class CheckBoxWin : CheckBox, ICheckBox
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class ProgressBarWin : ProgressBar, IProgressBar
    {
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    public class FormWin : Form, IFormHabanero
    {
        Base.FormStartPosition IFormHabanero.StartPosition
        {
            get { return (Base.FormStartPosition) StartPosition; }
            set { StartPosition = (System.Windows.Forms.FormStartPosition) value; }
        }

        Base.DialogResult IFormHabanero.DialogResult
        {
            get { return (Base.DialogResult) DialogResult; }
            set { DialogResult = (System.Windows.Forms.DialogResult) value; }
        }

        Base.DialogResult IFormHabanero.ShowDialog() { return (Base.DialogResult) ShowDialog(); }

        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    /// <summary>A row of buttons on the right, in the order they are added.</summary>
    public class ButtonGroupControlWin : UserControlWin, IButtonGroupControl
    {
        private readonly IControlFactory _controlFactory;
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };

        public ButtonGroupControlWin(IControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
            Controls.Add(_buttons);
            Height = new Button().Height + 10;
        }

        public IButton AddButton(string buttonName)
        {
            return AddButton(buttonName, buttonName, null);
        }

        public IButton AddButton(string buttonName, EventHandler clickHandler)
        {
            return AddButton(buttonName, buttonName, clickHandler);
        }

        public IButton AddButton(string name, string buttonText, EventHandler clickHandler)
        {
            IButton button = _controlFactory.CreateButton(buttonText, clickHandler);
            button.Name = name;
            _buttons.Controls.Add((Control) button);
            _buttons.Controls.SetChildIndex((Control) button, 0);
            return button;
        }

        public IButton this[string buttonName]
        {
            get { return (IButton) _buttons.Controls[buttonName]; }
        }
    }

    /// <summary>Docks the controls to the edges of the managed control; the centre control fills what is left.</summary>
    public class BorderLayoutManagerWin : BorderLayoutManager
    {
        public BorderLayoutManagerWin(IControlHabanero managedControl, IControlFactory controlFactory)
            : base(managedControl, controlFactory)
        {
        }

        public override IControlHabanero AddControl(IControlHabanero control, Position pos, bool includeSplitter)
        {
            var parent = (Control) ManagedControl;
            var child = (Control) control;
            var dock = pos == Position.Centre ? System.Windows.Forms.DockStyle.Fill
                : pos == Position.North ? System.Windows.Forms.DockStyle.Top
                : pos == Position.South ? System.Windows.Forms.DockStyle.Bottom
                : pos == Position.East ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Left;
            // Windows Forms docks from the last child to the first: edges go last, the centre first.
            if (includeSplitter && pos != Position.Centre)
            {
                parent.Controls.Add(new SplitterWin { Dock = dock });
            }
            child.Dock = dock;
            parent.Controls.Add(child);
            if (pos == Position.Centre) parent.Controls.SetChildIndex(child, 0);
            return control;
        }
    }

    /// <summary>Creates Windows Forms controls.</summary>
    public class ControlFactoryWin : IControlFactory
    {
        public IPanel CreatePanel() { return new PanelWin(); }

        public IUserControlHabanero CreateUserControl() { return new UserControlWin(); }

        public IUserControlHabanero CreateUserControl(string name) { return new UserControlWin { Name = name }; }

        public IGroupBox CreateGroupBox() { return new GroupBoxWin(); }

        public IGroupBox CreateGroupBox(string text) { return new GroupBoxWin { Text = text }; }

        public IButton CreateButton() { return new ButtonWin(); }

        public IButton CreateButton(string text) { return CreateButton(text, null); }

        public IButton CreateButton(string text, EventHandler clickHandler)
        {
            var button = new ButtonWin { Text = text, Name = text };
            button.Width = Math.Max(button.Width, TextRenderer.MeasureText(text, button.Font).Width + 20);
            if (clickHandler != null) button.Click += clickHandler;
            return button;
        }

        public ILabel CreateLabel() { return new LabelWin(); }

        public ILabel CreateLabel(string labelText) { return CreateLabel(labelText, false); }

        public ILabel CreateLabel(string labelText, bool isBold)
        {
            var label = new LabelWin { Text = labelText, AutoSize = true };
            if (isBold) label.Font = new Font(label.Font, FontStyle.Bold);
            return label;
        }

        public ITextBox CreateTextBox() { return new TextBoxWin(); }

        public ITextBox CreateTextBoxMultiLine(int numLines)
        {
            var textBox = new TextBoxWin { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
            textBox.Height = textBox.Font.Height * numLines + 8;
            return textBox;
        }

        public IComboBox CreateComboBox() { return new ComboBoxWin(); }

        public ICheckBox CreateCheckBox() { return new CheckBoxWin(); }

        public ICheckBox CreateCheckBox(bool defaultValue) { return new CheckBoxWin { Checked = defaultValue }; }

        public IProgressBar CreateProgressBar() { return new ProgressBarWin(); }

        public ISplitter CreateSplitter() { return new SplitterWin(); }

        public IFormHabanero CreateForm() { return new FormWin(); }

        public IButtonGroupControl CreateButtonGroupControl() { return new ButtonGroupControlWin(this); }

        public BorderLayoutManager CreateBorderLayoutManager(IControlHabanero control)
        {
            return new BorderLayoutManagerWin(control, this);
        }

        public virtual Base.DialogResult ShowMessageBox(string message, string title, Base.MessageBoxButtons buttons, Base.MessageBoxIcon icon)
        {
            return (Base.DialogResult) MessageBox.Show(message, title,
                (System.Windows.Forms.MessageBoxButtons) buttons, (System.Windows.Forms.MessageBoxIcon) icon);
        }

        // Grids and selectors
        public IEditableGridControl CreateEditableGridControl() { return new EditableGridControlWin(this); }

        public IReadOnlyGridControl CreateReadOnlyGridControl() { return new ReadOnlyGridControlWin(this); }

        public IBOComboBoxSelector CreateComboBoxSelector() { return new ComboBoxSelectorWin(); }

        public IMultiSelector<T> CreateMultiSelector<T>() { return new MultiSelectorWin<T>(this); }

        // Panels, business-object editor forms and trees
        public IErrorProvider CreateErrorProvider() { return new ErrorProviderWin(); }

        public IDefaultBOEditorForm CreateBOEditorForm(Habanero.Base.IBusinessObject bo, string uiDefName)
        {
            return new DefaultBOEditorFormWin(bo, uiDefName, this);
        }

        public ITreeView CreateTreeView() { return new TreeViewWin(); }

        // Wizards
        public IWizardControl CreateWizardControl(IWizardController wizardController)
        {
            return new WizardControlWin(wizardController, this);
        }

        public IWizardForm CreateWizardForm(IWizardController wizardController)
        {
            return new WizardFormWin(wizardController, this);
        }

        // Text editors
    }
}
