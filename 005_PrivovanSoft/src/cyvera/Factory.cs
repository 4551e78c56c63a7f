/*
 * Builds workbooks: CreateWorkbook constructs a Workbook and calls Create on it. The OpenWorkbook
 * overloads read from a file name or a stream, with or without a password, and return null
 * whenever Open reports failure. FormulaCompiler hands out one settings object for the whole
 * process.
 */
using System;
using System.IO;
using cyvera.Core;
using cyvera.Formula;

namespace cyvera
{
	public class Factory
	{
		/// <summary>
		/// Created once by the static initializer, and every caller of FormulaCompiler gets this
		/// same instance.
		/// </summary>
		private static FormulaCompilerSettings m_settings = new FormulaCompilerSettings();

		private Factory()
		{
		}

		public static IWorkbook CreateWorkbook()
		{
			var xls = new Workbook();
			xls.Create();
			return xls;
		}

		public static IWorkbook OpenWorkbook(String Filename)
		{
			var xls = new Workbook();
			// A workbook whose Open returned false is discarded, so callers must check for null.
			if (!xls.Open(Filename))
			{
				return null;
			}
			return xls;
		}

		public static IWorkbook OpenWorkbook(String Filename, string Password)
		{
			var xls = new Workbook();
			if (!xls.Open(Filename, Password))
			{
				return null;
			}
			return xls;
		}

		public static IWorkbook OpenWorkbook(Stream inputStream)
		{
			var xls = new Workbook();
			if (!xls.Open(inputStream))
			{
				return null;
			}
			return xls;
		}

		public static IWorkbook OpenWorkbook(Stream inputStream, string Password)
		{
			var xls = new Workbook();
			if (!xls.Open(inputStream, Password))
			{
				return null;
			}
			return xls;
		}

		public static FormulaCompilerSettings FormulaCompiler
		{
			get
			{
				return m_settings;
			}
		}
	}
}
