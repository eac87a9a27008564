using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;

namespace myGrid
{
    /// <summary>
    /// 创建类，操作Excel
    /// 说明：需要引用Microsoft Excel 11.0 Object Library!
    /// 该类封装了操作EXCEL的各种功能；
    /// 要处理EXCEL文件,首先要先创建一个Application实例app；
    /// 然后打开指定的EXCEL文档，创建一个文档Workbook实例new_workbook；
    /// 所有关于EXCEL的操作就在这个new_workbook文档上；
    /// 文档由多个Sheets组成,默认打开第一个Sheet;
    /// 每个Sheet由多个单元格组成，通过Range类实现对Sheet中单元格的各种操作；
    /// 操作完成后，一定要记得关闭app;
    /// </summary>
    public class ExcelAccess : ExcelBase
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExcelAccess()
        {

        }
        #endregion

        #region 加载处理
        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColIndex">起始列</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColIndex">结束列</param>
        public void MergeCells(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex)
        {
            // Every merge overload turns its bounds into a Range and hands it to the Range-taking
            // overload, so merge behaviour is decided in one place.
            MergeCells(GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex));
        }
        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColChars">起始列["A","AC" ...]</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColChars">结束列["B","MC" ...]</param>
        public void MergeCells(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars)
        {
            // Column letters follow Excel's own numbering, where column A is 1 and AC is 29, so
            // this form and the numeric form can name the same rectangle.
            MergeCells(GetRange(p_startRowIndex, p_startColChars, p_endRowIndex, p_endColChars));
        }
        /// <summary>
        /// 合并单元格，并赋值
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColIndex">起始列</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColIndex">结束列</param>
        /// <param name="p_text">赋值内容</param>
        public void MergeCells(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex, string p_text)
        {
            MergeCells(GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex), p_text);
        }
        /// <summary>
        /// 合并单元格，并赋值
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColChars">起始列["A","AC" ...]</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColChars">结束列["B","MC" ...]</param>
        /// <param name="p_text">赋值内容</param>
        public void MergeCells(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars, string p_text)
        {
            MergeCells(GetRange(p_startRowIndex, p_startColChars, p_endRowIndex, p_endColChars), p_text);
        }
        /// <summary>
        /// 合并单元格，并赋值，并设置字体
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColIndex">起始列</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColIndex">结束列</param>
        /// <param name="p_text">赋值内容</param>
        /// <param name="p_fontName">字体</param>
        /// <param name="p_fontSize">字号</param>
        /// <param name="isBold">粗体</param>
        public void MergeCells(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex,
            string p_text, string p_fontName, float p_fontSize, bool isBold)
        {
            MergeCells(GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex), p_text, p_fontName, p_fontSize, isBold);
        }
        /// <summary>
        /// 合并单元格，并赋值，并设置字体
        /// </summary>
        /// <param name="p_startRowIndex">起始行</param>
        /// <param name="p_startColChars">起始列["A","AC" ...]</param>
        /// <param name="p_endRowIndex">结束行</param>
        /// <param name="p_endColChars">结束列["B","MC" ...]</param>
        /// <param name="p_text">赋值内容</param>
        /// <param name="p_fontName">字体</param>
        /// <param name="p_fontSize">字号</param>
        /// <param name="isBold">粗体</param>
        public void MergeCells(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars,
            string p_text, string p_fontName, float p_fontSize, bool isBold)
        {
            MergeCells(GetRange(p_startRowIndex, p_startColChars, p_endRowIndex, p_endColChars), p_text, p_fontName, p_fontSize, isBold);
        }

        /// <summary>
        /// 设置单元格字体
        /// </summary>
        /// <param name="p_startRowIndex"></param>
        /// <param name="p_startColIndex"></param>
        /// <param name="p_endRowIndex"></param>
        /// <param name="p_endColIndex"></param>
        public void SetFont(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex, System.Drawing.Font p_Font)
        {
            // The colour is always black here. Callers who need another colour must call the Range
            // overload directly.
            SetFont(GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex), p_Font, System.Drawing.Color.Black);
        }

        
        /// <summary> 
        /// 取得单元格的值
        /// </summary> 
        /// <param name="p_rowIndex"></param> 
        /// <param name="p_colIndex"></param> 
        /// <returns></returns>
        public string GetCellText(int p_rowIndex, int p_colIndex)
        {
            string p_val = "";
            // Range.Text is the value as the cell displays it under its number format. A date or a
            // rounded number therefore comes back as formatted text, not as the stored value.
            Excel.Range myRange = GetRange(p_rowIndex, p_colIndex);
            p_val = myRange.Text.ToString();
            // Setting the local to null only drops this reference. The COM object behind it is not
            // released at this point.
            myRange = null;
            return p_val;
        }
        /// <summary> 
        /// 取得单元格的值如(GetCellText(1,"B"),表示取得第一行的第B列的值) 
        /// </summary> 
        /// <param name="p_rowIndex"></param> 
        /// <param name="p_colChars"></param> 
        /// <returns></returns> 
        public string GetCellText(int p_rowIndex, string p_colChars)
        {
            string p_val = "";

            Excel.Range myRange = GetRange(p_rowIndex, p_colChars);

            p_val = myRange.Text.ToString();

            myRange = null;

            return p_val;
        }
        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_rowIndex"></param>
        /// <param name="p_colIndex"></param>
        /// <param name="p_text"></param>
        public void SetCellText(int p_rowIndex, int p_colIndex, string p_text)
        {
            Excel.Range myRange = GetRange(p_rowIndex, p_colIndex);
            // FormulaR1C1 stores ordinary text as a constant, but text that starts with "=" is
            // parsed as an R1C1 formula. For example, "=R1C1*2" yields twice the value of A1.
            myRange.Cells.FormulaR1C1 = p_text;
            myRange = null;
        }
        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_rowIndex"></param>
        /// <param name="p_colChars"></param>
        /// <param name="p_text"></param>
        public void SetCellText(int p_rowIndex, string p_colChars, string p_text)
        {
            Excel.Range myRange = GetRange(p_rowIndex, p_colChars);
            myRange.Cells.FormulaR1C1 = p_text;
            myRange = null;
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_startRowIndex"></param>
        /// <param name="p_startColIndex"></param>
        /// <param name="p_endRowIndex"></param>
        /// <param name="p_endColIndex"></param>
        /// <param name="p_text"></param>
        public void SetCellText(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex, string p_text)
        {

            Excel.Range myRange = GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex);
            // When the range covers several cells, every cell gets the same text, not just the
            // first one.
            myRange.Cells.FormulaR1C1 = p_text;
            myRange = null;
        }
        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_startRowIndex"></param>
        /// <param name="p_startColChars"></param>
        /// <param name="p_endRowIndex"></param>
        /// <param name="p_endColChars"></param>
        /// <param name="p_text"></param>
        public void SetCellText(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars, string p_text)
        {
            Excel.Range myRange = GetRange(p_startRowIndex, p_startColChars, p_endRowIndex, p_endColChars);
            myRange.Cells.FormulaR1C1 = p_text;
            myRange = null;
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_rowIndex"></param>
        /// <param name="p_colIndex"></param>
        /// <param name="p_text"></param>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(int p_rowIndex, int p_colIndex, string p_text, bool isCenter)
        {
            SetCellText(GetRange(p_rowIndex, p_colIndex), p_text, isCenter);
        }
        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_rowIndex"></param>
        /// <param name="p_colChars"></param>
        /// <param name="p_text"></param>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(int p_rowIndex, string p_colChars, string p_text, bool isCenter)
        {
            SetCellText(GetRange(p_rowIndex, p_colChars), p_text, isCenter);
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_startRowIndex"></param>
        /// <param name="p_startColIndex"></param>
        /// <param name="p_endRowIndex"></param>
        /// <param name="p_endColIndex"></param>
        /// <param name="p_text"></param>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(int p_startRowIndex, int p_startColIndex, int p_endRowIndex, int p_endColIndex, string p_text, bool isCenter)
        {
            SetCellText(GetRange(p_startRowIndex, p_startColIndex, p_endRowIndex, p_endColIndex), p_text, isCenter);
        }
        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_startRowIndex"></param>
        /// <param name="p_startColChars"></param>
        /// <param name="p_endRowIndex"></param>
        /// <param name="p_endColChars"></param>
        /// <param name="p_text"></param>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(int p_startRowIndex, string p_startColChars, int p_endRowIndex, string p_endColChars, string p_text, bool isCenter)
        {
            SetCellText(GetRange(p_startRowIndex, p_startColChars, p_endRowIndex, p_endColChars), p_text, isCenter);
        }

        /// <summary>
        /// 给单元格赋值
        /// </summary>
        /// <param name="p_DataTable">DataTable</param>
        /// <param name="p_startExcelRowIndex">起始行索引</param>
        /// <param name="p_startExcelColIndex">起始列索引</param>
        /// <param name="isCenter">是否居中对齐</param>
        public void SetCellText(System.Data.DataTable p_DataTable, int p_startExcelRowIndex, int p_startExcelColIndex, bool isCenter)
        {
            // Only data rows are written; the column names are not. Table cell (i, j) goes to
            // sheet row startRow+i and column startCol+j. Starting at (2, 3), a table with 5 rows
            // and 4 columns fills rows 2–6 and columns 3–6. A table with no rows writes nothing.
            for (int i = 0; i < p_DataTable.Rows.Count; i++)
            {
                // Each cell needs its own range lookup and write, so the number of COM calls grows
                // with rows × columns. DBNull becomes an empty string through ToString. Every
                // value is written as text in its current-culture string form.
                for (int j = 0; j < p_DataTable.Columns.Count; j++)
                    SetCellText(GetRange(p_startExcelRowIndex + i, p_startExcelColIndex + j), p_DataTable.Rows[i][j].ToString(), isCenter);
            }
        }
        #endregion
    }
}
