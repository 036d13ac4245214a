// Stand-in for the third-party AjaxControlToolkit library, written for this project.
// It contains only the members this site uses.
using System;
using System.Globalization;

namespace AjaxControlToolkit
{
    // Suggests values under a text box. After each key-up (and a CompletionInterval pause) it POSTs
    // {"prefixText":..,"count":..,"contextKey":..} as JSON to ServicePath/ServiceMethod (ServicePath
    // defaults to the current page, i.e. a static [WebMethod] page method) and lists the strings of
    // the {"d":[...]} answer. Clicking one fills the box and fires its change event.
    public class AutoCompleteExtender : ExtenderControlBase
    {
        public string ServiceMethod { get; set; } = string.Empty;

        public string ServicePath { get; set; } = string.Empty;

        public int MinimumPrefixLength { get; set; } = 3;

        public int CompletionSetCount { get; set; } = 10;

        // Milliseconds to wait after a key-up before asking.
        public int CompletionInterval { get; set; } = 1000;

        public bool EnableCaching { get; set; } = true;

        public bool UseContextKey { get; set; }

        // Sent as contextKey when UseContextKey is true; kept in view state.
        public string ContextKey
        {
            get { return (string)ViewState["ContextKey"] ?? string.Empty; }
            set { ViewState["ContextKey"] = value; }
        }

        // Accepted for markup compatibility; no row is preselected.
        public bool FirstRowSelected { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string path = string.IsNullOrEmpty(ServicePath) ? Page.Request.FilePath : ResolveUrl(ServicePath);
            string url = path.TrimEnd('/') + "/" + ServiceMethod;
            string settings = string.Format(CultureInfo.InvariantCulture, "url={0},min={1},count={2},wait={3},cache={4},ctx={5};",
                Js(url), MinimumPrefixLength, CompletionSetCount, CompletionInterval,
                EnableCaching ? "{}" : "null", UseContextKey ? Js(ContextKey) : "null");
            RegisterTargetScript(id => "(function(){var tb=document.getElementById(" + Js(id) + ");if(!tb)return;var " + settings + Script);
        }

        private const string Script = @"
var timer,list=document.createElement('ul');
list.className='autocomplete_completionListElement';
list.style.cssText='position:absolute;z-index:1000;margin:0;padding:0;list-style:none;background:#fff;border:1px solid #999;display:none';
tb.parentNode.insertBefore(list,tb.nextSibling);tb.setAttribute('autocomplete','off');
tb.addEventListener('keyup',function(ev){if(ev.keyCode===27){list.style.display='none';return;}clearTimeout(timer);timer=setTimeout(ask,wait);});
tb.addEventListener('blur',function(){setTimeout(function(){list.style.display='none';},200);});
function ask(){var v=tb.value;if(v.length<min){list.style.display='none';return;}
if(cache&&cache[v]){show(cache[v]);return;}
var x=new XMLHttpRequest();x.open('POST',url,true);x.setRequestHeader('Content-Type','application/json; charset=utf-8');
x.onload=function(){if(x.status!==200)return;var d=JSON.parse(x.responseText).d||[];if(cache)cache[v]=d;if(tb.value===v)show(d);};
x.send(JSON.stringify({prefixText:v,count:count,contextKey:ctx}));}
function show(d){list.innerHTML='';d.forEach(function(s){var li=document.createElement('li');li.textContent=s;li.style.cssText='padding:2px 4px;cursor:pointer';
li.onmouseover=function(){li.style.background='#ddd';};li.onmouseout=function(){li.style.background='';};
li.onmousedown=function(){tb.value=s;list.style.display='none';var ev=document.createEvent('HTMLEvents');ev.initEvent('change',true,false);tb.dispatchEvent(ev);};
list.appendChild(li);});
list.style.left=tb.offsetLeft+'px';list.style.top=(tb.offsetTop+tb.offsetHeight)+'px';list.style.minWidth=tb.offsetWidth+'px';
list.style.display=d.length?'block':'none';}
})();";
    }
}
