// Plain stand-in for the chart script the fertiliser-balance page loads (DuengesaldoForm): draws the
// options it passes (title, xAxis.categories, stacked bar series with name and data) as HTML bars.
var Highcharts = {
	colors: ['#7cb5ec', '#434348', '#90ed7d', '#f7a35c', '#8085e9', '#f15c80', '#e4d354', '#2b908f'],
	chart: function (id, options) {
		var series = options.series || [], categories = (options.xAxis || {}).categories || [];
		var max = 0;
		categories.forEach(function (c, i) {
			var sum = series.reduce(function (s, serie) { return s + (serie.data[i] || 0); }, 0);
			max = Math.max(max, sum);
		});
		var color = function (i) { return Highcharts.colors[i % Highcharts.colors.length]; };
		var html = '<div style="font-weight:bold;text-align:center;margin:4px">' + (options.title || {}).text + '</div><div>';
		series.forEach(function (serie, i) {
			html += '<span style="margin-right:8px"><span style="color:' + color(i) + '">\u25CF</span> ' + serie.name + '</span>';
		});
		html += '</div><table style="width:100%;border-collapse:collapse">';
		categories.forEach(function (category, c) {
			html += '<tr><td style="white-space:nowrap;padding-right:6px">' + category + '</td><td style="width:100%"><div style="display:flex;height:24px">';
			series.forEach(function (serie, i) {
				var value = serie.data[c] || 0;
				if (value > 0)
					html += '<div title="' + serie.name + ': ' + Math.round(value) + '" style="background:' + color(i) + ';width:' + (100 * value / max) + '%"></div>';
			});
			html += '</div></td></tr>';
		});
		document.getElementById(id).innerHTML = html + '</table>';
	}
};
