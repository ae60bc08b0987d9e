// Stand-in for the Unison client program's property-page framework (Solrovia.Unison.Client.PropertyPage):
// the base classes of node, command and command-result pages. The client creates a page, hands it
// its client service and the node's or command's details (InitPPage), validates it (ValidatePPage)
// and, for a result page, hands it each update of the running command (UpdateCommand).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.CommonResources.Interfaces;
using WELNETEC.DataAccessLayer;

namespace Solrovia.Unison.Client.PropertyPage
{
    public enum ButtonState { Visible, Invisible }

    public class PPageBase<T> : UserControl
    {
        public IClientService Client { get; private set; }

        protected T Details { get; set; }

        public void InitPPage(IClientService client, T details)
        {
            Client = client;
            Details = details;
            OnDetailsSet();
            OnInitPPage();
        }

        internal virtual void OnDetailsSet() { }

        protected virtual void OnInitPPage() { }
    }

    public class NodePPage<T> : PPageBase<T>
    {
    }

    public class CommandPPage<T> : PPageBase<T>
    {
        private readonly List<Action> _loads = new List<Action>();

        /// <summary>Returns an empty string when the page is valid, else the message to show.</summary>
        public Func<string> OnValidate { get; set; }

        public T CommandDetails => Details;

        public string ValidatePPage() => OnValidate?.Invoke() ?? string.Empty;

        /// <summary>
        /// Binds a control to a property of the details: the control's value goes through toValue
        /// into the property, the property's value through toDisplay into the control.
        /// </summary>
        protected void Bind(Control control, Expression<Func<T, object>> propertyExpression, Func<object, object> toValue, Func<object, object> toDisplay)
        {
            var body = propertyExpression.Body is UnaryExpression u ? u.Operand : propertyExpression.Body;
            var property = (PropertyInfo)((MemberExpression)body).Member;
            var combo = control as ComboBoxEdit;
            var loading = false;

            void Load()
            {
                loading = true;
                var display = toDisplay(property.GetValue(Details));
                if (combo != null) combo.EditValue = display;
                else control.Text = display?.ToString();
                loading = false;
            }

            void Store(object sender, EventArgs e)
            {
                if (loading || Details == null) return;
                property.SetValue(Details, toValue(combo != null ? combo.EditValue : control.Text));
            }

            if (combo != null) combo.EditValueChanged += Store;
            else control.TextChanged += Store;
            _loads.Add(Load);
            if (Details != null) Load();
        }

        internal override void OnDetailsSet()
        {
            foreach (var load in _loads) load();
        }
    }

    /// <summary>Shows a command's progress and results; Previous and Next step through its pages.</summary>
    public class CommandResultPPage<T> : PPageBase<T>
    {
        protected PopupMenu pmMenu = new PopupMenu();
        private readonly Button _previous = new Button { Text = "< Previous", AutoSize = true, Visible = false };
        private readonly Button _next = new Button { Text = "Next >", AutoSize = true };

        public CommandResultPPage()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_next);
            buttons.Controls.Add(_previous);
            Controls.Add(buttons);
            _previous.Click += (s, e) => OnPreviousPage();
            _next.Click += (s, e) => OnNextPage();
        }

        public T CommandDetails => Details;

        public MethodCall Command { get; private set; }

        public ButtonState PreviousButtonState
        {
            get => _previous.Visible ? ButtonState.Visible : ButtonState.Invisible;
            set => _previous.Visible = value == ButtonState.Visible;
        }

        public ButtonState NextButtonState
        {
            get => _next.Visible ? ButtonState.Visible : ButtonState.Invisible;
            set => _next.Visible = value == ButtonState.Visible;
        }

        public void InitPPage(IClientService client, T details, MethodCall command)
        {
            Command = command;
            InitPPage(client, details);
        }

        public void UpdateCommand(T details, MethodCall command)
        {
            Details = details;
            Command = command;
            OnCommandUpdated();
        }

        protected virtual void OnCommandUpdated() { }

        protected virtual void OnNextPage() { }

        protected virtual void OnPreviousPage() { }
    }

    public static class MethodCallExtensions
    {
        public static MethodResponseStatus Status(this MethodCall call) => call.ResponseStatus;
    }
}

namespace Solrovia.Unison.Client.PropertyPage.Controls
{
    /// <summary>The generated results of a command, shown on a result page's results tab.</summary>
    public class GenerateDetails : UserControl
    {
        public IClientService Client { get; private set; }

        public void Initialize(IClientService client) => Client = client;
    }
}
