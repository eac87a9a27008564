/*
 * Drives an Excel instance through COM automation. The constructor starts the application, and
 * Open adds a blank workbook and keeps its first worksheet as the current sheet. The GetRange
 * overloads then address cells on that sheet for the merging, font and text setters to write into.
 * Open must run before any GetRange call, because the sheet field stays null until then. Failures
 * while starting Excel or opening the workbook are rethrown as ExceptionExcelCreateInstance or
 * ExceptionExcelOpen, with the original message appended to a fixed text.
 */
using System;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;

namespace myGrid
{
    /// <summary>
    /// 调用Excel操作的基类：创建Application实例，打开文档，取得单元格区域并设置文字和字体
    /// </summary>
    public class ExcelBase
    {
        #region "字段"
        private Excel.Application app;//Excel应用程序
        private Excel.Workbook workbook;//Excel文档
        private Excel.Worksheet worksheet;//当前工作表
        /// <summary>
        /// Missing.Value fills optional COM parameters so that Excel applies its own defaults, as
        /// in Workbooks.Add with no template.
        /// </summary>
        private object missing = Missing.Value;//默认变量
        #endregion

        #region "构造函数"
        /// <summary>
        /// 缺省的构造函数
        /// </summary>
        public ExcelBase()
        {
            try
            {
                // Creating the class launches an Excel process through COM, so this throws on a
                // machine where Excel cannot be started.
                this.app = new Excel.ApplicationClass();
            }
            catch (System.Exception e)
            {
                throw new ExceptionExcelCreateInstance("创建Excel类实例时错误，详细信息：" + e.Message);
            }
        }
        #endregion

        #region "基本的方法"
        /// <summary>
        /// 新建文档，并打开第一个工作表
        /// </summary>
        public void Open()
        {
            try
            {
                this.workbook = this.app.Workbooks.Add(this.missing);
                // Excel collections and cell indexes count from 1, so index 1 is the first sheet
                // and Cells[1, 1] is A1.
                this.worksheet = (Excel.Worksheet)this.workbook.Worksheets[1];
            }
            catch (System.Exception e)
            {
                throw new ExceptionExcelOpen("打开Excel时错误，详细信息：" + e.Message);
            }
        }

        /// <summary>
        /// 显示Excel
        /// </summary>
        public void ShowExcel()
        {
            this.app.Visible = true;
        }
        #endregion

        #region "取得单元格区域"
        /// <summary>
        /// 取得单元格
        /// </summary>
        /// <param name="p_rowIndex">行</param>
        /// <param name="p_colIndex">列</param>
        public Excel.Range GetRange(int p_rowIndex, int p_colIndex)
        {
            return (Excel.Range)this.worksheet.Cells[p_rowIndex, p_colIndex];
        }

        /// <summary>
        /// 取得单元格，如GetRange(1,"AC")
        /// </summary>
        /// <param name="p_rowIndex">行</param>
        /// <param name="p_colChars">列["A","AC" ...]</param>
        public Excel.Range GetRange(int p_rowIndex, string p_colChars)
        {
            // Joins the column letters and the row, so GetRange(3, "AC") addresses AC3.
            return this.worksheet.get_Range(p_colChars + p_rowIndex, this.missing);
        }

        /// <summary>
        /// 取得单元格区域
        /// </summary>
        public Excel.Range GetRange(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex)
        {
            // Spans the two corner cells, so GetRange(1, 1, 2, 3) gives A1:C2.
            return this.worksheet.get_Range(GetRange(p_startRowIndex, p_startColIndex), GetRange(p_endRowIndex, p_endColIndex));
        }

        /// <summary>
        /// 取得单元格区域
        /// </summary>
        public Excel.Range GetRange(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars)
        {
            return this.worksheet.get_Range(p_startColChars + p_startRowIndex, p_endColChars + p_endRowIndex);
        }
        #endregion

        #region "设置单元格"
        /// <summary>
        /// 合并单元格
        /// </summary>
        public void MergeCells(Excel.Range p_Range)
        {
            p_Range.MergeCells = true;
        }

        /// <summary>
        /// 合并单元格，并赋值
        /// </summary>
        public void MergeCells(Excel.Range p_Range, string p_text)
        {
            MergeCells(p_Range);
            // Text that starts with = is taken as an R1C1 formula; anything else is stored as a
            // constant.
            p_Range.Cells.FormulaR1C1 = p_text;
        }

        /// <summary>
        /// 合并单元格，并赋值，并设置字体
        /// </summary>
        public void MergeCells(Excel.Range p_Range, string p_text, string p_fontName, float p_fontSize, bool isBold)
        {
            MergeCells(p_Range, p_text);
            p_Range.Font.Name = p_fontName;
            p_Range.Font.Size = p_fontSize;
            p_Range.Font.Bold = isBold;
        }

        /// <summary>
        /// 设置单元格字体和颜色
        /// </summary>
        public void SetFont(Excel.Range p_Range, System.Drawing.Font p_Font, System.Drawing.Color p_Color)
        {
            p_Range.Font.Name = p_Font.Name;
            p_Range.Font.Size = p_Font.Size;
            p_Range.Font.Bold = p_Font.Bold;
            // Excel expects an OLE colour, with blue in the high byte and red in the low one, so
            // Color.Red becomes 255.
            p_Range.Font.Color = System.Drawing.ColorTranslator.ToOle(p_Color);
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(Excel.Range p_Range, string p_text, bool isCenter)
        {
            p_Range.Cells.FormulaR1C1 = p_text;
            // With isCenter false the existing alignment is left as it was, not reset to left.
            if (isCenter)
                p_Range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
        }
        #endregion
    }
}
