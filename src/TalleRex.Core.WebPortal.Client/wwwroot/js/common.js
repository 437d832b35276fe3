// Page functions that the client calls on window through JS interop.

// The culture the client starts with (CultureExtensions.GetDefaultCulture / SetDefaultCulture):
// culture.get gives the name saved in this browser, or null to keep the current one;
// culture.set saves a name and gives it back.
window.culture = {
    get: () => window.localStorage.getItem("BlazorCulture"),
    set: (name) => {
        window.localStorage.setItem("BlazorCulture", name);
        return name;
    }
};

// getViewMode (LoginLayout, MainLayout): the view mode saved in this browser under "viewMode"
// ({ isVw, theme, skin, fontSize }, the enums as numbers), else the defaults (each enum's first member).
window.getViewMode = function () {
    var mode = { isVw: false, theme: 0, skin: 0, fontSize: 0 };
    try {
        Object.assign(mode, JSON.parse(window.localStorage.getItem("viewMode")) || {});
    } catch (e) {
        // A value that is not JSON leaves the defaults.
    }
    return mode;
};

// initDotNet(ref) (MainLayout): keeps the layout's reference for its [JSInvokable] callbacks (SettingsSaved re-reads
// getViewMode), and calls SettingsSaved when another tab of this browser saves a new view mode.
window.initDotNet = function (ref) {
    window.dotNetMainLayout = ref;
    if (window.dotNetMainLayoutStorageHook) return;
    window.dotNetMainLayoutStorageHook = function (e) {
        if (e.key === "viewMode" && window.dotNetMainLayout) window.dotNetMainLayout.invokeMethodAsync("SettingsSaved");
    };
    window.addEventListener("storage", window.dotNetMainLayoutStorageHook);
};

// initLeftNav() (NavMenuItem, once the menu's last item is drawn): a click on an item of the left menu (#js-nav-menu)
// that holds a branch opens or closes it (items draw their branches hidden), and the branches marked open show.
window.initLeftNav = function () {
    var nav = document.getElementById("js-nav-menu");
    if (!nav) return;
    nav.querySelectorAll("li.open > ul").forEach(ul => ul.style.display = "");
    if (nav.dataset.leftNav) return;
    nav.dataset.leftNav = "1";
    nav.addEventListener("click", e => {
        var link = e.target.closest("a");
        if (!link || !nav.contains(link)) return;
        var branch = link.parentElement.querySelector(":scope > ul");
        if (!branch) return;
        if (link.getAttribute("href") === "#") e.preventDefault();
        var open = !link.parentElement.classList.contains("open");
        link.parentElement.classList.toggle("open", open);
        branch.style.display = open ? "" : "none";
    });
};

// selectNavMenuItem(id) (NavMenu, NavMenuItem): marks the menu item of that id active, alone, and opens the branches
// that hold it.
window.selectNavMenuItem = function (id) {
    var nav = document.getElementById("js-nav-menu");
    if (!nav) return;
    nav.querySelectorAll("li.active").forEach(li => li.classList.remove("active"));
    var item = id && document.getElementById(id);
    if (!item || !nav.contains(item)) return;
    item.classList.add("active");
    for (var p = item.parentElement; p && p !== nav; p = p.parentElement) {
        if (p.tagName === "UL") p.style.display = "";
        if (p.tagName === "LI") p.classList.add("open");
    }
};

// The home page's sentiment widget draws its trend tabs with Chart.js (js/chartjs): each tab gives its canvas's id,
// the chart's data and its options, and draws again into the same canvas on a new list or skin, so a chart already
// there is replaced. sentimentCharts keeps them by id until destroySentimentChart(id) frees one (an unknown id too).
window.sentimentCharts = {};

function drawSentimentChart(id, config) {
    window.destroySentimentChart(id);
    var canvas = document.getElementById(id);
    if (!canvas || !window.Chart) return;
    window.sentimentCharts[id] = new Chart(canvas, config);
}

// initSentimentTrendChart(id, data, options) (SentimentTrendTab): the daily positive, neutral and negative counts as
// stacked bars.
window.initSentimentTrendChart = function (id, data, options) {
    drawSentimentChart(id, { type: "bar", data: data, options: options });
};

// initNegativeTrendChart(id, data, options) (NegativeTrendTab): the daily negative counts as a line, each point
// labelled with its value (the datalabels plugin; formatter "value"), the labels by turns above and below the points
// (align "alternating") in the colour of the theme's axis that the data gives as jsColor.
window.initNegativeTrendChart = function (id, data, options) {
    var labels = options.plugins && options.plugins.datalabels;
    if (labels) {
        if (labels.formatter === "value") labels.formatter = value => value;
        if (labels.align === "alternating") labels.align = context => context.dataIndex % 2 ? "bottom" : "top";
        if (data.jsColor) labels.color = data.jsColor;
    }
    drawSentimentChart(id, { type: "line", data: data, options: options, plugins: window.ChartDataLabels ? [ChartDataLabels] : [] });
};

window.destroySentimentChart = function (id) {
    var chart = window.sentimentCharts[id];
    if (chart) chart.destroy();
    delete window.sentimentCharts[id];
};
