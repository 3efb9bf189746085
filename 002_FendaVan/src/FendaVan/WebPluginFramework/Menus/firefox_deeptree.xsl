<?xml version="1.0" encoding="utf-8"?>
<!-- One level of the menu tree (DeepTreeMenuSrc.aspx: Tree/TreeNode) as a list: a folder loads its children from its
     NodeXmlSrc when opened (firefox_deeptree.js); a page is a link with a star that adds it to the user's favourites. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/Tree">
    <ul class="deeptree-level">
      <xsl:for-each select="TreeNode">
        <xsl:choose>
          <xsl:when test="@NodeXmlSrc">
            <li class="deeptree-folder" hyperid="{@HyperID}" nodexmlsrc="{@NodeXmlSrc}">
              <span class="deeptree-title"><xsl:value-of select="@Title" /></span>
            </li>
          </xsl:when>
          <xsl:otherwise>
            <li class="deeptree-page" hyperid="{@HyperID}">
              <a class="deeptree-link" href="{@Href}">
                <xsl:if test="@Target"><xsl:attribute name="target"><xsl:value-of select="@Target" /></xsl:attribute></xsl:if>
                <xsl:if test="@IconSrc"><img class="deeptree-icon" src="{@IconSrc}" alt="" /></xsl:if>
                <xsl:value-of select="@Title" />
              </a>
              <a class="deeptree-favorite" href="#" title="加入收藏夹">☆</a>
            </li>
          </xsl:otherwise>
        </xsl:choose>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
