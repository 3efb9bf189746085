/*
 * Supplies the page logic behind the printing wrapper: a parser context that lets templates use
 * the block types, a page count taken from the collection behind the table named enablepaging, and
 * rendering of one page. Render works only inside the Section named pagesection. It turns each
 * QuasaliaInfo into a grid of captioned model values and each QuasaliaTable into a header row plus
 * that page's slice of its collection, then deletes placeholders. Each built table takes its
 * source block's position, so template order is kept. Captions and cell values come from the
 * Extension methods, which read model and element properties by reflection.
 */
using GarlaLin.Blocks;
using GarlaLin.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace GarlaLin.DocumentRenders
{
    public class DocumentRenderer : IDocumentRenderer
    {
        public ParserContext GetQuasaliaParserContext()
        {
            ParserContext pc = new ParserContext();

            // Unprefixed element names resolve to the GarlaLin.Blocks types, so templates can use
            // QuasaliaTable and the other blocks directly.
            pc.XmlnsDictionary.Add("", "clr-namespace:GarlaLin.Blocks;assembly=GarlaLin");

            // A mapper with no extra assemblies resolves the block types through the processing
            // instruction below, which maps the empty prefix to namespace GarlaLin.Blocks in
            // assembly GarlaLin.
            pc.XamlTypeMapper = new XamlTypeMapper(new string[0]);
            pc.XamlTypeMapper.AddMappingProcessingInstruction(
                "",
                $"{nameof(GarlaLin)}.{nameof(GarlaLin.Blocks)}",
                nameof(GarlaLin));

            return pc;
        }

        public QuasaliaPageResult GetQuasaliaPageResult(FlowDocument doc)
        {
            QuasaliaPageResult result = new QuasaliaPageResult();
            var model = doc.DataContext as object;

            // The paged table's QuasaliaDetailCollectionFieldName and QuasaliaPerRowPage decide
            // the page count.
            var quasaliaTable = doc.FindName("enablepaging") as QuasaliaTable;
            if (quasaliaTable == null)
                throw new Exception("没有设置Name=enablepaging的BwpTable标签");
            var collectionFieldName = quasaliaTable.QuasaliaDetailCollectionFieldName;
            if (!String.IsNullOrWhiteSpace(collectionFieldName))
            {
                var perPageSize = quasaliaTable.QuasaliaPerRowPage;
                // A collection field name requires a non-null DataContext, since its type is read
                // here.
                Type type = model.GetType();
                PropertyInfo propInfo = type.GetProperty(collectionFieldName);
                if (propInfo == null)
                    throw new Exception($"{model.GetType().FullName}没有属性：{collectionFieldName}");
                // The property value must implement the non-generic ICollection so Count can be
                // read, and a null value also throws.
                var collection = propInfo.GetValue(model, null) as ICollection;
                if (collection == null)
                    throw new Exception($"{model.GetType().FullName}属性：{collectionFieldName} 没有实现接口 ICollection");
                int collectionSize = collection.Count;
                // A QuasaliaPerRowPage of zero throws DivideByZeroException here.
                int totalPage = collectionSize / perPageSize;
                // Ceiling division: 25 items at 10 per page gives 25 / 10 = 2 plus one for the
                // remainder, so 3 pages, while 20 items give exactly 2.
                if (collectionSize % perPageSize != 0) totalPage++;

                result.PerPageSize = perPageSize;
                result.TotalPageSize = totalPage;
            }
            else
            {
                // Without a collection field there are no pages, so GetFlowDocument returns an
                // empty document.
                result.PerPageSize = 0;
                result.TotalPageSize = 0;
            }
            return result;
        }

        /// <summary>
        /// Replaces QuasaliaInfo and QuasaliaTable blocks inside the Section named "pagesection"
        /// with real tables for one page. Without that section, nothing is changed.
        /// </summary>
        public void Render(FlowDocument doc, int pageIndex, int pageSize)
        {
            // The model type resolves both the info-field properties and each table's collection
            // property.
            var model = doc.DataContext as object;
            Type type = model.GetType();
            // Both styles are optional, because a missing resource key leaves the style null.
            Style cellStyle = doc.Resources["BorderedCell"] as Style;
            Style tableStyle = doc.Resources["BorderedTable"] as Style;
            var section = doc.FindName("pagesection") as Section;
            if (section != null)
            {
                //非首页之前分页
                if (pageIndex > 0)
                {
                    // Once GetFlowDocument merges the pages into one document, every page after
                    // the first starts on a new printed page.
                    section.BreakPageBefore = true;
                }
                // Anchors are recorded before removal. Each QuasaliaInfo needs a following block
                // that is not itself removed, because InsertBefore fails on a null or detached
                // anchor. A QuasaliaPlaceholder can serve as that block and is stripped at the
                // end.
                var nextBlocks = new List<Block>();
                var infoBlocks = new List<Block>();
                var blocks = section.Blocks.ToList();
                for (var i = 0; i < blocks.Count; i++)
                {
                    var block = blocks[i];
                    if (block is QuasaliaInfo)
                    {
                        nextBlocks.Add(block.NextBlock);
                        infoBlocks.Add(block);
                    }
                }
                //由BwpInfo生成的表格列表
                var quasaliaInfoList = blocks.Where(block => block is QuasaliaInfo).Select(block =>
                {
                    // Each info block becomes one bordered table that copies the block's font,
                    // margin, padding and alignment.
                    QuasaliaInfo info = block as QuasaliaInfo;
                    int columCount = info.ColumnsCount;
                    Table table = new Table();
                    table.CellSpacing = 0;
                    table.BorderThickness = new Thickness(1);
                    table.FontSize = info.FontSize;
                    table.FontFamily = info.FontFamily;
                    table.Margin = info.Margin;
                    table.Padding = info.Padding;
                    table.TextAlignment = info.TextAlignment;
                    // Column widths follow the fields in order. When there are fewer fields than
                    // ColumnsCount, the list indexer throws ArgumentOutOfRangeException and the
                    // column gets a fixed width of 100.
                    for (var i = 0; i < columCount; i++)
                    {
                        TableColumn col = new TableColumn();
                        try
                        {
                            var infoField = info.QuasaliaInfoFields[i];
                            col.Width = (infoField as QuasaliaInfoField).QuasaliaWidth;
                        }
                        catch (IndexOutOfRangeException) //没有设置BwpInfoFields
                        {
                            col.Width = new GridLength(100);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            col.Width = new GridLength(100);
                        }

                        table.Columns.Add(col);
                    }
                    TableRowGroup group = new TableRowGroup();
                    table.RowGroups.Add(group);
                    TableRow row = new TableRow();
                    for (var i = 0; i < info.QuasaliaInfoFields.Count; i++)
                    {
                        // Fields fill rows from left to right. With ColumnsCount 4 and six fields,
                        // fields 0 to 3 form the first row and fields 4 and 5 a second, shorter
                        // row, added at the last field.
                        var remainder = i % columCount;
                        if (remainder == 0) row = new TableRow();
                        var field = info.QuasaliaInfoFields[i];
                        // Each cell reads caption, a full-width colon, then the formatted value,
                        // and a null value leaves only the caption and colon.
                        var prvFix = field.EGetQuasaliaPrintName(type) + "：";

                        PropertyInfo prop = type.GetProperty(field.QuasaliaFieldName);
                        if (prop == null)
                            throw new Exception($"{type} 不存在属性：{field.QuasaliaFieldName}");
                        string text = prvFix;
                        var value = prop.GetValue(model, null);
                        if (value != null)
                        {
                            string format = "{0}";
                            if (!string.IsNullOrEmpty(field.Format))
                            {
                                // The Format text becomes a composite format item, so N2 gives
                                // {0:N2}.
                                format = "{0:{format}}".Replace("{format}", field.Format);
                            }
                            text += string.Format(format, value);
                        }
                        TableCell cell = new TableCell(new Paragraph(new Run(text)));
                        cell.FontSize = field.FontSize;
                        cell.FontFamily = field.FontFamily;
                        cell.Padding = field.Padding;
                        cell.TextAlignment = field.TextAlignment;
                        row.Cells.Add(cell);
                        if (i == info.QuasaliaInfoFields.Count - 1 || remainder == columCount - 1)
                        {
                            group.Rows.Add(row);
                        }
                    }
                    return table;
                }).ToList();
                // ToList has built every info table before any block is removed. The info blocks
                // are then removed, and each table is inserted before the anchor recorded at the
                // same list position.
                foreach (var block in infoBlocks)
                {
                    section.Blocks.Remove(block);
                }
                int index = -1;
                foreach (var block in nextBlocks)
                {
                    index++;
                    section.Blocks.InsertBefore(block, quasaliaInfoList[index]);
                }

                // A second pass over the updated section finds the QuasaliaTable blocks, with the
                // info tables already in place.
                var nextTableBlocks = new List<Block>();
                var colTableBlock = new List<Block>();
                var sectionBlocks = section.Blocks.ToList();
                for (var i = 0; i < sectionBlocks.Count; i++)
                {
                    var block = sectionBlocks[i];
                    if (block is QuasaliaTable)
                    {
                        // Tables are inserted after their preceding block, so each QuasaliaTable
                        // needs a non-removed block before it, such as a placeholder.
                        nextTableBlocks.Add(block.PreviousBlock);
                        colTableBlock.Add(block);
                    }
                }
                var tableList = new List<Table>();
                foreach (var block in colTableBlock)
                {
                    var quasaliaTable2 = block as QuasaliaTable;
                    var quasaliaDetailCollectionFieldName2 = quasaliaTable2.QuasaliaDetailCollectionFieldName;
                    // The collection type needs a public Find method, as List<T> has, because its
                    // return type is used as the element type for captions and values.
                    var propInfo2 = type.GetProperty(quasaliaDetailCollectionFieldName2);
                    //集合属性的类型
                    var collectionType = propInfo2.PropertyType;
                    //集合类型Find方法的返回值，即集合元素的类型
                    var returnType = collectionType.GetMethod("Find").ReturnType;
                    var collection = propInfo2.GetValue(model, null) as ICollection;

                    Table table = new Table();
                    table.Style = tableStyle;
                    table.Margin = quasaliaTable2.Margin;
                    table.Padding = quasaliaTable2.Padding;
                    table.FontSize = quasaliaTable2.FontSize;
                    table.FontFamily = quasaliaTable2.FontFamily;
                    table.TextAlignment = quasaliaTable2.TextAlignment;
                    foreach (var col in quasaliaTable2.QuasaliaColumns)
                    {
                        TableColumn tableCol = new TableColumn();
                        tableCol.Width = col.QuasaliaWidth;
                        table.Columns.Add(tableCol);
                    }
                    // Header and data rows share one row group, and header captions are resolved
                    // against the element type.
                    TableRowGroup headRowGroup = new TableRowGroup();
                    table.RowGroups.Add(headRowGroup);
                    TableRow headRow = new TableRow();
                    foreach (var col in quasaliaTable2.QuasaliaColumns)
                    {
                        var name = col.EGetQuasaliaPrintName(returnType);
                        var cell = new TableCell(new Paragraph(new Run(name)));
                        cell.Style = cellStyle;
                        headRow.Cells.Add(cell);
                    }
                    headRowGroup.Rows.Add(headRow);

                    // Every QuasaliaTable is sliced with the page size from the enablepaging
                    // table, not its own QuasaliaPerRowPage. At size 10, page 2 keeps rows 20 to
                    // 29.
                    var pageStartIndex = pageIndex * pageSize;
                    var pageEndIndex = pageStartIndex + pageSize;
                    var rowIndex = -1;
                    //集合数据
                    foreach (var item in collection)
                    {
                        rowIndex++;
                        //只取当前页范围内的数据
                        if (rowIndex >= pageStartIndex && rowIndex < pageEndIndex)
                        {
                            TableRow rowGroup = new TableRow();
                            foreach (var col in quasaliaTable2.QuasaliaColumns)
                            {
                                // EGetValue reads the column's property from the item and formats
                                // it, and a missing property throws.
                                var value = col.EGetValue(returnType, item);
                                var cell = new TableCell(new Paragraph(new Run(value)));
                                cell.TextAlignment = col.TextAlignment;
                                cell.Style = cellStyle;
                                rowGroup.Cells.Add(cell);
                            }
                            headRowGroup.Rows.Add(rowGroup);
                        }
                    }

                    tableList.Add(table);
                }

                // All source tables are removed first. Each built table then goes right after the
                // block recorded before its source, matched by list position.
                foreach (var block in colTableBlock)
                {
                    section.Blocks.Remove(block);
                }
                var index2 = -1;
                foreach (var block in nextTableBlocks)
                {
                    index2++;
                    section.Blocks.InsertAfter(block, tableList[index2]);
                }
                //清空所有占位符
                var allblocks = section.Blocks.ToList();
                // Placeholders are removed last, after serving as insertion anchors for both
                // passes.
                foreach (Block block in allblocks)
                {
                    if (block is QuasaliaPlaceholder)
                    {
                        section.Blocks.Remove(block);
                    }
                }
            }
        }
    }
}
