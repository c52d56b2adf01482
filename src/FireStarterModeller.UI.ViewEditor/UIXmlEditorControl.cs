/*
 * Shows a UI view as editable XML and checks the text on every edit. Setting CurrentUIView writes
 * the converter's XML into the editor; this fires TextChanged and so runs validation. CurrentUIDef
 * parses the current text each time it is read. Validation reuses it and writes "No errors." or
 * the exception message to a small text box below the editor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.UI.Properties;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// UserControl which allows the user to edit the xml of a UIDefinition. It also displays validation errors
    /// </summary>
    public class UIXmlEditorControl : UserControlWin, IUIXmlEditorControl
    {
        private readonly FireStarterModeller.Logic.IDMToClassDefsXmlConverter _converter;

        /// <summary>
        /// Supplied by the caller; only its Text and TextChanged are used here.
        /// </summary>
        private IControlHabanero _uiViewXmlEditor;
        private ITextBox _validationResultTextBox;

        private UIView _uiView;

        public UIXmlEditorControl(IControlFactory controlFactory, FireStarterModeller.Logic.IDMToClassDefsXmlConverter converter, IControlHabanero xmlEditor)
        {
            _converter = converter;
            BorderLayoutManager borderLayoutManager = controlFactory.CreateBorderLayoutManager(this);
            _uiViewXmlEditor = xmlEditor;
            borderLayoutManager.AddControl(_uiViewXmlEditor, BorderLayoutManager.Position.Centre);
            // A three-line box placed below a splitter, so the user can resize the area given to
            // messages.
            _validationResultTextBox = controlFactory.CreateTextBoxMultiLine(3);
            _validationResultTextBox.Height = 50;
            borderLayoutManager.AddControl(controlFactory.CreateSplitter(), BorderLayoutManager.Position.South);
            borderLayoutManager.AddControl(_validationResultTextBox, BorderLayoutManager.Position.South);

            // Validation runs on every text change, including text set through CurrentUIView.
            _uiViewXmlEditor.TextChanged += ((sender, args) => ValidateXml());
        }

        private void ValidateXml()
        {
            try
            {
                // The result is discarded. Reading the property is the parse, and it throws when
                // the XML is invalid.
                IUIDef uiDef = CurrentUIDef;
                _validationResultTextBox.Text = "No errors.";
            }
            catch (Exception ex)
            {
                _validationResultTextBox.Text = ex.Message;
            }
        }

        public IControlHabanero UIViewXmlEditor
        {
            get { return _uiViewXmlEditor; }
        }

        /// <summary>
        /// <see cref="IUIXmlEditorControl.CurrentUIView"/>
        /// </summary>
        public UIView CurrentUIView
        {
            get { return _uiView; }
            set
            {
                _uiView = value;
                if (_uiView == null)
                {
                    // With no view, an empty ui element is placed in the editor, and validation
                    // then parses it.
                    _uiViewXmlEditor.Text = "<ui></ui>";
                    return;
                }
                _uiViewXmlEditor.Text = _converter.ConvertToXml(_uiView);
            }
        }

        /// <summary>
        /// <see cref="IUIXmlEditorControl.CurrentUIDef"/>
        /// </summary>
        public IUIDef CurrentUIDef
        {
            get
            {
                // The global notifier is swapped out only while parsing; the finally block puts it
                // back even when parsing throws.
                IExceptionNotifier backupNotifier = GlobalRegistry.UIExceptionNotifier;
                try
                {
                    // ExceptionRecorder suppresses any exception notifiers from being called and instead records any exception
                    // so that this method can say precisely that this UIDef is invalid.
                    RecordingExceptionNotifier exceptionNotifier = new RecordingExceptionNotifier();
                    GlobalRegistry.UIExceptionNotifier = exceptionNotifier;
                    // Uses Habanero's plain DefClassFactory rather than the FMDefClassFactory used
                    // when views are cloned or applied, so the parse creates no model UIView.
                    XmlUILoader uiLoader = new XmlUILoader(new DtdLoader(), new DefClassFactory());
                    var uiDef = uiLoader.LoadUIDef(_uiViewXmlEditor.Text);
                    // Errors that the loader reported through the notifier instead of throwing are
                    // raised here, so callers see them as exceptions.
                    exceptionNotifier.RethrowRecordedException();
                    return uiDef;
                }
                finally
                {
                    GlobalRegistry.UIExceptionNotifier = backupNotifier;
                }
            }
        }
    }
}
