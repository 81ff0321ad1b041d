// Stand-in for PlayFab's UUnit test framework (PlayFab.UUnit: UUnitTestCase, UUnitTestSuite, UUnitTestResults): the suite finds the test-case classes, runs one test a call and sums up the results.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PlayFab.UUnit
{
	// A test case: each public, parameterless, void method that a subclass declares is one test; a
	// test fails when it throws.
	public abstract class UUnitTestCase
	{
	}

	public class UUnitTestSuite
	{
		private readonly List<Type> testTypes = new List<Type>();
		private readonly List<MethodInfo> tests = new List<MethodInfo>();
		private readonly UUnitTestResults results = new UUnitTestResults();
		private int nextTest;

		// Adds every concrete class of the loaded assemblies that derives from testCaseType, its tests
		// ordered by class and method name so that a run repeats itself.
		public void FindAndAddAllTestCases(Type testCaseType)
		{
			var found = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null || type.IsAbstract || !testCaseType.IsAssignableFrom(type))
						continue;
					if (type.GetConstructor(Type.EmptyTypes) == null || testTypes.Contains(type))
						continue;
					found.Add(type);
				}
			}
			found.Sort(CompareTypes);
			foreach (Type type in found)
			{
				testTypes.Add(type);
				var methods = new List<MethodInfo>();
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (method.IsSpecialName || method.ReturnType != typeof(void) || method.GetParameters().Length != 0)
						continue;
					methods.Add(method);
				}
				methods.Sort(CompareMethods);
				tests.AddRange(methods);
			}
		}

		// Runs the next test; true once no test is left.
		public bool RunOneTest()
		{
			if (nextTest >= tests.Count)
				return true;

			MethodInfo test = tests[nextTest];
			nextTest++;
			string name = test.DeclaringType.FullName + "." + test.Name;
			try
			{
				object testCase = Activator.CreateInstance(test.DeclaringType);
				test.Invoke(testCase, null);
				results.Passed(name);
			}
			catch (TargetInvocationException e)
			{
				results.Failed(name, e.InnerException != null ? e.InnerException.Message : e.Message);
			}
			catch (Exception e)
			{
				results.Failed(name, e.Message);
			}
			return nextTest >= tests.Count;
		}

		public UUnitTestResults GetResults()
		{
			return results;
		}

		private static int CompareTypes(Type a, Type b)
		{
			return string.CompareOrdinal(a.FullName, b.FullName);
		}

		private static int CompareMethods(MethodInfo a, MethodInfo b)
		{
			return string.CompareOrdinal(a.Name, b.Name);
		}
	}

	public class UUnitTestResults
	{
		private int passed;
		private readonly List<string> failures = new List<string>();

		internal void Passed(string testName)
		{
			passed++;
		}

		internal void Failed(string testName, string message)
		{
			failures.Add(testName + ": " + message);
		}

		public string Summary()
		{
			string summary = "UUnit: " + (passed + failures.Count) + " tests run, " + passed + " passed, " + failures.Count + " failed";
			foreach (string failure in failures)
			{
				summary += "\n  FAILED " + failure;
			}
			return summary;
		}
	}
}
