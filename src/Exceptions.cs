/*
 * Defines four exception types for errors while opening documents or creating Excel and Word
 * instances. Each keeps its own text in a private field and returns it through an overridden
 * Message, so callers see either a fixed default or the text passed in.
 */
using System;

namespace myGrid
{
    /// <summary>
    /// Excel打开文档异常
    /// </summary>
    public class ExceptionExcelOpen : Exception
    {
        /// <summary>
        /// Default text, used when the parameterless constructor runs. The string constructor
        /// replaces it.
        /// </summary>
        private string _Message = "打开Excel时错误！";

        public ExceptionExcelOpen()
        {
        }
        public ExceptionExcelOpen(string message)
        {
            this._Message = message;
        }

        /// <summary>
        /// The constructors never pass their text to the base Exception, so without this override
        /// the base default message would be reported instead.
        /// </summary>
        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }

    /// <summary>
    /// Excel类实例创建异常
    /// </summary>
    public class ExceptionExcelCreateInstance : Exception
    {
        private string _Message = "创建Excel类实例时错误！";

        public ExceptionExcelCreateInstance()
        {
        }
        public ExceptionExcelCreateInstance(string message)
        {
            this._Message = message;
        }

        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }

    /// <summary>
    /// Word打开文档异常
    /// </summary>
    public class ExceptionWordOpen : Exception
    {
        private string _Message = "打开Excel时错误！";

        public ExceptionWordOpen()
        {
        }
        public ExceptionWordOpen(string message)
        {
            this._Message = message;
        }

        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }

    /// <summary>
    /// Word类实例创建异常
    /// </summary>
    public class ExceptionWordCreateInstance : Exception
    {
        private string _Message = "创建Word类实例时错误！";

        public ExceptionWordCreateInstance()
        {
        }
        /// <summary>
        /// WordBase builds this message from the underlying error's own message when starting Word
        /// fails.
        /// </summary>
        public ExceptionWordCreateInstance(string message)
        {
            this._Message = message;
        }

        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }
}
