// Stand-in for the licence tool: it always refuses, registers nothing and exits with a non-zero code.
using System;

static class Program
{
  static int Main(string[] args)
  {
    Console.Error.WriteLine("rk: refused: " + string.Join(" ", args));
    return 1;
  }
}
