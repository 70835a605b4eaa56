/*
 * Builds boolean LINQ expression trees that can be combined one at a time. True and False are
 * neutral starting points for And and Or chains. Each combinator keeps the first expression's
 * parameters, so the result stays a single-parameter lambda.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

public static class PredicateBuilder
{
    public static Expression<Func<T, bool>> True<T>() { return f => true; }
    public static Expression<Func<T, bool>> False<T>() { return f => false; }

    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
    {
        // Invoke applies expr2 to expr1's parameters, so both halves test the same input without
        // rewriting expr2's body.
        var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
        // OrElse short-circuits, so expr2 is evaluated only when expr1 is false.
        return Expression.Lambda<Func<T, bool>>
              (Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
    }

    public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
    {
        var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
        // AndAlso evaluates expr2 only when expr1 is true.
        return Expression.Lambda<Func<T, bool>>
              (Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
    }
}
