// Stand-in for the third-party AjaxControlToolkit library, written for this project.
// It contains only the members this site uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public enum VerticalSide { Top, Middle, Bottom }

    public enum HorizontalSide { Left, Center, Right }

    // Base of the extenders. Any markup attribute without a matching property is accepted and
    // ignored (through IAttributeAccessor), so extra extender settings do not break parsing.
    public abstract class ExtenderControlBase : Control, IAttributeAccessor
    {
        private readonly Dictionary<string, string> otherAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // ID of the extended control, looked up in this extender's naming container.
        public string TargetControlID { get; set; } = string.Empty;

        public bool Enabled { get; set; } = true;

        public string BehaviorID { get; set; } = string.Empty;

        protected Control TargetControl
        {
            get
            {
                Control container = NamingContainer ?? Page;
                return string.IsNullOrEmpty(TargetControlID) || container == null ? null : container.FindControl(TargetControlID);
            }
        }

        // Registers a start-up script for the target, when enabled and the target is found and visible.
        protected void RegisterTargetScript(Func<string, string> scriptForClientId)
        {
            Control target = TargetControl;
            if (Enabled && target != null && target.Visible && Page != null)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), ClientID, scriptForClientId(target.ClientID), true);
            }
        }

        protected static string Js(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value ?? string.Empty, true);
        }

        string IAttributeAccessor.GetAttribute(string key)
        {
            string value;
            return otherAttributes.TryGetValue(key, out value) ? value : null;
        }

        void IAttributeAccessor.SetAttribute(string key, string value)
        {
            otherAttributes[key] = value;
        }
    }

    // Accepted in markup; validators show their own messages, so this renders nothing.
    public class ValidatorCalloutExtender : ExtenderControlBase
    {
    }

    // Accepted in markup; renders nothing, so dates are typed into the text box.
    public class CalendarExtender : ExtenderControlBase
    {
        public string Format { get; set; } = "d";

        public string PopupButtonID { get; set; } = string.Empty;
    }

    // Pins the target to the window with CSS position:fixed.
    public class AlwaysVisibleControlExtender : ExtenderControlBase
    {
        public VerticalSide VerticalSide { get; set; } = VerticalSide.Top;

        public HorizontalSide HorizontalSide { get; set; } = HorizontalSide.Left;

        public int VerticalOffset { get; set; }

        public int HorizontalOffset { get; set; }

        public float ScrollEffectDuration { get; set; } = 0.1f;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string vertical = VerticalSide == VerticalSide.Bottom ? "bottom" : "top";
            string horizontal = HorizontalSide == HorizontalSide.Right ? "right" : "left";
            RegisterTargetScript(id => string.Format(CultureInfo.InvariantCulture,
                "(function(){{var e=document.getElementById({0});if(!e)return;var s=e.style;s.position='fixed';s.zIndex=1000;s.{1}='{2}px';s.{3}='{4}px';}})();",
                Js(id), vertical, VerticalOffset, horizontal, HorizontalOffset));
        }
    }
}
