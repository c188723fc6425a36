<?xml version="1.0" encoding="utf-8"?>
<!-- Copies the expense report XML, cutting the DataSet's dateTimes (Dates/*, ItemDates/From, To) to dates. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:c="http://Ellavio/ExpenseReport.xsd">
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()" />
    </xsl:copy>
  </xsl:template>
  <xsl:template match="c:Dates/*/text() | c:ItemDates/c:From/text() | c:ItemDates/c:To/text()">
    <xsl:value-of select="substring-before(concat(., 'T'), 'T')" />
  </xsl:template>
</xsl:stylesheet>
