/*
 * Combines two predicate lambdas of the same delegate type into one lambda expression, for one- or
 * two-argument predicates. Compose pairs the right lambda's parameters with the left's by
 * position, ParameterRebinder rewrites the right body to use the left parameters, and the merged
 * body is wrapped in a lambda over the left parameters. And and Or build operators that evaluate
 * both sides, while AndAlso and OrElse build short-circuiting ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    /// <summary>
    /// Expression visitor that swaps each ParameterExpression found as a key in the map for its
    /// mapped value and leaves every other node as it was.
    /// </summary>
    internal class ParameterRebinder : ExpressionVisitor
    {
        private readonly Dictionary<ParameterExpression, ParameterExpression> map;

        public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            // A null map becomes an empty one, so visiting then returns the expression with no
            // parameter replaced.
            this.map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
        }

        public static Expression ReplaceParameters(
            Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
        {
            return new ParameterRebinder(map).Visit(exp);
        }

        protected override Expression VisitParameter(ParameterExpression p)
        {
            ParameterExpression replacement;

            if (this.map.TryGetValue(p, out replacement))
            {
                p = replacement;
            }

            // Parameters are matched by reference, not by name, so a same-named parameter from
            // another lambda is not replaced.
            return base.VisitParameter(p);
        }
    }

    /// <summary>
    /// Without the rebinding in Compose, the right body would still point at its own parameter
    /// objects, and the combined lambda over the left parameters would fail when compiled; for
    /// example, x =&gt; x.A &gt; 1 and y =&gt; y.B &lt; 5 compose under AndAlso to x =&gt; x.A &gt;
    /// 1 &amp;&amp; x.B &lt; 5.
    /// </summary>
    public static class LINQUtility
    {
        //Base to combine And, OrElse methods
        public static Expression<T> Compose<T>(this Expression<T> left, 
                                               Expression<T> right, 
                                               Func<Expression, Expression, Expression> merge)
        {
            // zip parameters (map from parameters of second to parameters of first)
            var map = left.Parameters
                .Select((f, i) => new { f, s = right.Parameters[i] })
                .ToDictionary(p => p.s, p => p.f);

            // replace parameters in the second lambda expression with parameters from the first
            var body = ParameterRebinder.ReplaceParameters(map, right.Body);

            //need to use the left.params for proper expression
            return Expression.Lambda<T>(merge(left.Body, body), left.Parameters);
        }

        //And
        //Single Lamda func<T,Bool>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left,
                                                       Expression<Func<T, bool>> right)
        {
            // Expression.And always evaluates both sides; with bool operands it is a logical and
            // that does not short-circuit.
            return left.Compose(right, Expression.And);
        }
        //Two Lamda func<T,t2,Bool>
        public static Expression<Func<T, T2, bool>> And<T, T2>(this Expression<Func<T, T2, bool>> left,
                                             Expression<Func<T, T2, bool>> right)
        {
            return left.Compose(right, Expression.And);
        }
        //AndAlso
        //single Lamda func<T, bool>
        public static Expression<Func<T, bool>> AndAlso<T>(this Expression<Func<T, bool>> left,
                                                           Expression<Func<T, bool>> right)
        {
            // AndAlso skips the right side when the left is false, so the right predicate may rely
            // on a check made on the left, such as a null test.
            return left.Compose(right, Expression.AndAlso);
        }
        //Two Lamda func<t,t2, bool>
        public static Expression<Func<T, T2, bool>> AndAlso<T, T2>(this Expression<Func<T, T2, bool>> left,
                                                                  Expression<Func<T, T2, bool>> right)
        {
            return left.Compose(right, Expression.AndAlso);
        }

        //Or
        // single Lamda func<t, bool>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left,
                                                      Expression<Func<T, bool>> right)
        {
            return left.Compose(right, Expression.Or);
        }

        //two Lamda Func<t,t2, bool>
        public static Expression<Func<T, T2, bool>> Or<T,T2>(this Expression<Func<T, T2, bool>> left,
                                                      Expression<Func<T, T2, bool>> right)
        {
            return left.Compose(right, Expression.Or);
        }

        //OrElse
        //Single Lamda func<T, bool>
        public static Expression<Func<T, bool>> OrElse<T>(this Expression<Func<T, bool>> left,
                                                          Expression<Func<T, bool>> right)
        {
            // OrElse skips the right side when the left is true.
            return left.Compose(right, Expression.OrElse);
        }
        //Two Lamda Func<T,t2, bool>
        public static Expression<Func<T, T2, bool>> OrElse<T,T2>(this Expression<Func<T, T2, bool>> left,
                                                          Expression<Func<T, T2, bool>> right)
        {
            return left.Compose(right, Expression.OrElse);
        }
    }
}
