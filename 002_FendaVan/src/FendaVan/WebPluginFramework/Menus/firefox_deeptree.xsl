<?xml version="1.0" encoding="utf-8"?>
<!-- The stylesheet that DeepTreeView names (XslSrc): firefox_deeptree.js builds the levels of the tree itself, since
     browsers drop XSLT, so this is a blank placeholder. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" />
