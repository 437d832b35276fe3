// Stands in for the script of the unserved package AntDesign.Charts: puts the SVG/HTML that the
// .NET side drew for a chart into the chart's element.
window.AntDesignCharts = {
    render: function (element, markup) {
        if (element) {
            element.innerHTML = markup;
        }
    }
};
