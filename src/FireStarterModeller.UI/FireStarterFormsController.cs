using System.Collections.Generic;
using System.Windows.Forms;
using Habanero.Base;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Creates the program's general forms with the Windows Forms controls of the control factory.
    /// </summary>
    public class FireStarterFormsController : IFireStarterFormsController
    {
        private readonly IControlFactory _controlFactory;

        /// <summary>
        /// Creates the controller with the control factory that makes its forms.
        /// </summary>
        public FireStarterFormsController(IControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
        }

        /// <summary>
        /// Creates a form with the heading, the errors (level and message, one a line), the question and
        /// Yes and No buttons that close it with that dialog result.
        /// </summary>
        public IFormHabanero CreateShowErrorsForm(IList<IBOError> errors, string title, string heading, string question)
        {
            IFormHabanero form = _controlFactory.CreateForm();
            form.Text = title;
            form.Size = new System.Drawing.Size(600, 400);
            form.StartPosition = Habanero.Faces.Base.FormStartPosition.CenterParent;
            // The list fills the centre, and its horizontal scrollbar lets long messages be
            // scrolled sideways instead of cut off.
            ListBox errorsListBox = new ListBox {Dock = System.Windows.Forms.DockStyle.Fill, HorizontalScrollbar = true};
            foreach (IBOError error in errors)
            {
                errorsListBox.Items.Add(string.Format("{0}: {1}", error.Level, error.Message));
            }
            ILabel headingLabel = _controlFactory.CreateLabel(heading, true);
            ILabel questionLabel = _controlFactory.CreateLabel(question);
            IButtonGroupControl buttons = _controlFactory.CreateButtonGroupControl();
            // No is added before Yes. Each button sets the dialog result before closing, so
            // ShowDialog reports the answer chosen.
            buttons.AddButton("No", delegate { form.DialogResult = Habanero.Faces.Base.DialogResult.No; form.Close(); });
            buttons.AddButton("Yes", delegate { form.DialogResult = Habanero.Faces.Base.DialogResult.Yes; form.Close(); });
            IPanel bottomPanel = _controlFactory.CreatePanel();
            // The panel holds the question above the buttons with a 10 pixel gap. For example, a
            // 23-high label and 30-high buttons give 63.
            bottomPanel.Height = questionLabel.Height + buttons.Height + 10;
            BorderLayoutManager bottomLayoutManager = _controlFactory.CreateBorderLayoutManager(bottomPanel);
            bottomLayoutManager.AddControl(questionLabel, BorderLayoutManager.Position.North);
            bottomLayoutManager.AddControl(buttons, BorderLayoutManager.Position.South);
            BorderLayoutManager layoutManager = _controlFactory.CreateBorderLayoutManager(form);
            layoutManager.AddControl(headingLabel, BorderLayoutManager.Position.North);
            IPanel errorsPanel = _controlFactory.CreatePanel();
            ((Control) errorsPanel).Controls.Add(errorsListBox);
            layoutManager.AddControl(errorsPanel, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(bottomPanel, BorderLayoutManager.Position.South);
            return form;
        }
    }
}
