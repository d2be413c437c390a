/*
 * Entry point: runs DoMain with the noise figure app and form types on a single-threaded apartment
 * thread, as Windows Forms requires.
 */
using System;
using Agilent.Sa.SystemBase;

namespace Agilent.SA.NoiseFigure
{
   internal class NoiseFigureAppMain : ApplicationMainBase
   {
      [STAThread]
      private static void Main(string[] args)
      {
         DoMain<NoiseFigureAppMain, NoiseFigureMainForm>(args);
      }
   }
}
