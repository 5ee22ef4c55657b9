// Stand-in for the MPFit least-squares library (MPFitLib), which the tool was built against and which no
// package registry serves. Only the members that AntennaDelayCal calls are here: the fit itself is handed on
// to MathNet's Levenberg-Marquardt minimizer, with the parameters marked isFixed left untouched.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

namespace MPFitLib
{
    /// <summary>
    /// User function: fills dy with the misfit of each of the m data points for the parameters p.
    /// </summary>
    public delegate int mp_func(double[] p, double[] dy, IList<double>[] dvec, object vars);

    /// <summary>
    /// Constraints of one parameter.
    /// </summary>
    public class mp_par
    {
        public int isFixed;         // 1 = the parameter is kept at its starting value
    }

    /// <summary>
    /// Outcome of a fit.
    /// </summary>
    public class mp_result
    {
        public int npar;            // number of parameters

        public mp_result(int npar)
        {
            this.npar = npar;
        }
    }

    public static class MPFit
    {
        /// <summary>
        /// Fits p in place so that the sum of the squared misfits of func is least.
        /// config and logger are accepted for the callers' sake and not used.
        /// </summary>
        /// <returns>greater than 0 when the fit worked, 0 or less when it failed</returns>
        public static int Solve(mp_func func, int m, int npar, double[] p, mp_par[] pars, object config, object vars, ref mp_result result, object logger)
        {
            List<bool> isFixed = Enumerable.Range(0, npar).Select(i => pars != null && pars[i].isFixed != 0).ToList();
            int nfree = isFixed.Count(f => !f);
            if (nfree == 0 || m < nfree)
            {
                return 0;   // nothing to fit, or fewer data points than free parameters
            }

            Func<Vector<double>, Vector<double>, Vector<double>> misfits = (parameters, x) =>
            {
                double[] dy = new double[m];
                func(parameters.ToArray(), dy, null, vars);
                return Vector<double>.Build.DenseOfArray(dy);
            };
            IObjectiveModel objective = ObjectiveFunction.NonlinearModel(misfits,
                Vector<double>.Build.Dense(m, i => i), Vector<double>.Build.Dense(m));

            try
            {
                NonlinearMinimizationResult fit = new LevenbergMarquardtMinimizer().FindMinimum(objective,
                    Vector<double>.Build.DenseOfArray(p), null, null, null, isFixed);
                Vector<double> best = fit.MinimizingPoint;
                if (best.Any(v => double.IsNaN(v) || double.IsInfinity(v)))
                {
                    return -1;
                }
                for (int i = 0; i < npar; i++)
                {
                    if (!isFixed[i])
                    {
                        p[i] = best[i];
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
