/*
 * Small types for the tests to wrap: an enum with a gap in its values, a class whose one method
 * counts its calls, and classes that nest Inner objects one and two levels deep.
 */
using System;

namespace Performer.Tests
{
	/// <summary>
	/// Deep is 5 rather than 2, so an enum value and its position in a list differ.
	/// </summary>
	public enum Shade { Light = 0, Dark = 1, Deep = 5 }

	public class Calc
	{
		public int Count = 0;
		public int Add(int a, int b)
		{
			Count++;
			return a + b;
		}
	}

	public class Inner
	{
		private int number = 1;
		private string label = "one";
		private Shade tone = Shade.Light;
		public int Number { get { return number; } set { number = value; } }
		public string Label { get { return label; } set { label = value; } }
		public Shade Tone { get { return tone; } set { tone = value; } }
	}

	public class Middle
	{
		private Inner deep = new Inner();
		public Inner Deep { get { return deep; } set { deep = value; } }
	}

	public class Outer
	{
		private Inner inner = new Inner();
		private Middle middle = new Middle();
		public Inner Inner { get { return inner; } set { inner = value; } }
		public Middle Middle { get { return middle; } set { middle = value; } }
	}
}
