/*
 * Binds the console hooks to the process's standard input, output and error streams, wrapping each
 * in a reader or writer built on Console's current encodings.
 */
using System;
using System.IO;

namespace GitExternalRepository.Consoles
{
	public class StandardStreamConsole : ConsoleBase
	{
		protected override TextReader OpenInputReader()
		{
			return new StreamReader(this.OpenInputStream(), Console.InputEncoding);
		}

		protected override TextWriter OpenOutputWriter()
		{
			return new StreamWriter(this.OpenOutputStream(), Console.OutputEncoding);
		}

		protected override TextWriter OpenErrorWriter()
		{
			// Console has only input and output encodings, so the error writer shares
			// OutputEncoding.
			return new StreamWriter(this.OpenErrorStream(), Console.OutputEncoding);
		}

		public override Stream OpenInputStream()
		{
			return Console.OpenStandardInput();
		}

		public override Stream OpenOutputStream()
		{
			return Console.OpenStandardOutput();
		}

		public override Stream OpenErrorStream()
		{
			return Console.OpenStandardError();
		}
	}
}
