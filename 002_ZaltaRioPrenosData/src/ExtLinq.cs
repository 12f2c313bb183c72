/*
 * Adds a query filter that keeps entities whose selected value equals any item of a given
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;

namespace ZaltaRio.Prenos.Data
{
    public static class ExtLinq
    {
        public static IQueryable<TEntity> WhereIn<TEntity, TValue>
            (this ObjectQuery<TEntity> query, Expression<Func<TEntity, TValue>> selector, IEnumerable<TValue> collection)
        {
            var paramExpression = selector.Parameters.Single();
            // Aggregate would throw on an empty sequence, so an always-false filter is returned
            // instead, and the query yields no rows.
            if (!collection.Any()) return query.Where(x=>false);
            if (collection.Count() > 3000) throw new ArgumentException("Collection too large - execution will cause stack overflow","collection");
            // Each value becomes selector == value, and these are folded left with Or. Values
            // 1,2,3 give ((s==1 | s==2) | s==3), a tree as deep as the collection, which is why
            // the 3000 cap above exists. The collection is enumerated up to three times.
            var predicateBody = collection
                                .Select(value => Expression.Equal(selector.Body, Expression.Constant(value, typeof(TValue))))
                                .Aggregate((accumulate, equal) => Expression.Or(accumulate, equal));
            // Reuses the selector's own parameter so that the references in its body stay bound in
            // the new lambda.
            return query.Where(Expression.Lambda<Func<TEntity, bool>>(predicateBody, paramExpression));
        }
    }
}
