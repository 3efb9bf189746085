<?xml version="1.0" encoding="utf-8"?>
<!-- The menu tree of DeepTreeView for Internet Explorer, which only that browser runs: a blank placeholder. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" />
