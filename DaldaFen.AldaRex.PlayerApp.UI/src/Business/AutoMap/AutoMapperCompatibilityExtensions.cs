/*
 * Adds a ResolveUsing extension that maps a destination member from a function of the source
 * object alone, by wrapping it in MapFrom and ignoring the destination.
 */
using AutoMapper;
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap
{
    public static class AutoMapperCompatibilityExtensions
    {
        public static void ResolveUsing<TSource, TDestination, TMember, TResult>(this IMemberConfigurationExpression<TSource, TDestination, TMember> member, Func<TSource, TResult> resolver)
        {
            member.MapFrom(((TSource src, TDestination dest) => resolver(src)));
        }

    }
}
