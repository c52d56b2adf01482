// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Windows.Forms;
using Habanero.Faces.Base;

namespace Habanero.Faces.Win
{
    /// <summary>A wizard step drawn with Windows Forms; by default complete and able to go back.</summary>
    public class WizardStepWin : UserControlWin, IWizardStep
    {
        public virtual void InitialiseStep()
        {
        }

        public virtual bool CanMoveOn(out string message)
        {
            message = "";
            return true;
        }

        public virtual bool CanMoveBack()
        {
            return true;
        }

        public virtual void CancelStep()
        {
        }

        public virtual string HeaderText
        {
            get { return ""; }
        }
    }

    /// <summary>A wizard step that shows a message.</summary>
    public class MessageWizardStepWin : WizardStepWin
    {
        private readonly TextBox _messageTextBox = new TextBox
        {
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = System.Windows.Forms.DockStyle.Fill
        };

        public MessageWizardStepWin()
        {
            Controls.Add(_messageTextBox);
        }

        public void SetMessage(string message)
        {
            _messageTextBox.Text = message;
        }

        public string Message
        {
            get { return _messageTextBox.Text; }
        }
    }

    /// <summary>Shows the current step of a wizard under its header text, with Previous, Next, Finish and Cancel below.</summary>
    public class WizardControlWin : UserControlWin, IWizardControl
    {
        private readonly Label _headerLabel;
        private readonly Panel _stepPanel;

        public WizardControlWin(IWizardController wizardController, IControlFactory controlFactory)
        {
            if (wizardController == null) throw new ArgumentNullException("wizardController");
            WizardController = wizardController;
            _headerLabel = new Label { Dock = System.Windows.Forms.DockStyle.Top, Height = 30, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            _headerLabel.Font = new System.Drawing.Font(_headerLabel.Font, System.Drawing.FontStyle.Bold);
            _stepPanel = new Panel { Dock = System.Windows.Forms.DockStyle.Fill };
            IButtonGroupControl buttons = controlFactory.CreateButtonGroupControl();
            PreviousButton = buttons.AddButton("Previous", delegate { Previous(); });
            NextButton = buttons.AddButton("Next", delegate { Next(); });
            FinishButton = buttons.AddButton("Finish", delegate { Finish(); });
            CancelButton = buttons.AddButton("Cancel", delegate { Cancel(); });
            ((Control) buttons).Dock = System.Windows.Forms.DockStyle.Bottom;
            Controls.Add(_stepPanel);
            Controls.Add(_headerLabel);
            Controls.Add((Control) buttons);
        }

        public IWizardController WizardController { get; private set; }
        public IButton PreviousButton { get; private set; }
        public IButton NextButton { get; private set; }
        public IButton FinishButton { get; private set; }
        public IButton CancelButton { get; private set; }

        public event Action<string> MessagePosted;
        public event Action<IWizardStep> StepChanged;
        public event EventHandler Finished;

        public void Start()
        {
            ShowStep(WizardController.GetFirstStep(), true);
        }

        public void Next()
        {
            if (!CanMoveOn()) return;
            ShowStep(WizardController.GetNextStep(), true);
        }

        public void Previous()
        {
            if (!WizardController.CanMoveBack()) return;
            ShowStep(WizardController.GetPreviousStep(), false);
        }

        public void Finish()
        {
            if (!CanMoveOn()) return;
            WizardController.Finish();
            if (Finished != null) Finished(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            WizardController.CancelWizard();
        }

        private bool CanMoveOn()
        {
            string message;
            if (WizardController.CanMoveOn(out message)) return true;
            if (MessagePosted != null) MessagePosted(message);
            return false;
        }

        private void ShowStep(IWizardStep step, bool initialise)
        {
            _stepPanel.Controls.Clear();
            if (step != null)
            {
                var stepControl = (Control) step;
                stepControl.Dock = System.Windows.Forms.DockStyle.Fill;
                _stepPanel.Controls.Add(stepControl);
                if (initialise) step.InitialiseStep();
                _headerLabel.Text = step.HeaderText;
            }
            PreviousButton.Enabled = WizardController.CanMoveBack();
            NextButton.Enabled = !WizardController.IsLastStep();
            FinishButton.Enabled = WizardController.IsLastStep();
            if (StepChanged != null) StepChanged(step);
        }
    }

    /// <summary>A window holding a wizard control: Finish closes it with OK, Cancel with Cancel; a step's refusal shows below the step.</summary>
    public class WizardFormWin : FormWin, IWizardForm
    {
        private readonly Label _messageLabel = new Label
        {
            Dock = System.Windows.Forms.DockStyle.Bottom, Height = 40, ForeColor = System.Drawing.Color.DarkRed
        };

        public WizardFormWin(IWizardController wizardController, IControlFactory controlFactory)
        {
            var wizardControl = new WizardControlWin(wizardController, controlFactory) { Dock = System.Windows.Forms.DockStyle.Fill };
            WizardControl = wizardControl;
            Controls.Add(wizardControl);
            Controls.Add(_messageLabel);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            wizardControl.MessagePosted += message => _messageLabel.Text = message;
            wizardControl.StepChanged += step => _messageLabel.Text = "";
            wizardControl.Finished += delegate { CloseWith(System.Windows.Forms.DialogResult.OK); };
            wizardControl.CancelButton.Click += delegate { CloseWith(System.Windows.Forms.DialogResult.Cancel); };
            wizardControl.Start();
        }

        public IWizardControl WizardControl { get; private set; }

        /// <summary>The message of the last step that refused to move on ("" after a step change).</summary>
        public string Message
        {
            get { return _messageLabel.Text; }
        }

        private void CloseWith(System.Windows.Forms.DialogResult dialogResult)
        {
            DialogResult = dialogResult;
            if (Visible) Close();
        }
    }
}
