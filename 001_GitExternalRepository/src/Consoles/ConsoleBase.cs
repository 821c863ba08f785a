/*
 * Abstract console that leaves the choice of streams to subclasses and builds formatted writing on
 * top of them. Each write call asks the subclass for a fresh writer, writes once and disposes it,
 * so no writer stays open between calls.
 */
using System.IO;

namespace GitExternalRepository.Consoles
{
	public abstract class ConsoleBase
	{
		protected abstract TextReader OpenInputReader();
		protected abstract TextWriter OpenOutputWriter();
		protected abstract TextWriter OpenErrorWriter();

		public abstract Stream OpenInputStream();
		public abstract Stream OpenOutputStream();
		public abstract Stream OpenErrorStream();

		/// <summary>
		/// value is always used as a composite format string, even when no args are passed, so
		/// literal braces must be doubled or a FormatException is thrown.
		/// </summary>
		public void WriteToOut(string value, params object[] arg)
		{
			using (TextWriter writer = OpenOutputWriter())
			{
				writer.Write(value, arg);
			}
		}

		public void WriteLineToOut(string value, params object[] args)
		{
			using (TextWriter writer = OpenOutputWriter())
			{
				writer.WriteLine(value, args);
			}
		}

		public void WriteToError(string value, params object[] args)
		{
			using (TextWriter writer = OpenErrorWriter())
			{
				writer.Write(value, args);
			}
		}

		public void WriteLineToError(string value, params object[] args)
		{
			using (TextWriter writer = OpenErrorWriter())
			{
				writer.WriteLine(value, args);
			}
		}
	}
}
