// Plain stand-in for the chart export script the fertiliser-balance page loads; the page switches the
// export buttons off (navigation.buttonOptions.enabled = false), so there is nothing to add.
