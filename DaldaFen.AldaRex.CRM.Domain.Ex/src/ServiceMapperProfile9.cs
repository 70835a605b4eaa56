using AutoMapper;
using System.Linq;
using System.Reflection;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    /// <summary>
    /// Lazily builds one shared mapper from ServiceMapperProfile on first access; the null check
    /// has no lock, so concurrent first calls may each build one.
    /// </summary>
    public class ServiceMapperProfile9
    {
        private static IMapper _mapper;
        public static IMapper Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    _mapper = CreateMapper();
                }
                return _mapper;
            }
        }

        public static IMapper CreateMapper()
        {
            var mapper = new MapperConfiguration(cfg =>
            {
                // Generic extension methods with type constraints (System.Linq's MaxInteger and the
                // like on .NET 7+) cannot be bound to arbitrary source types: keep them out of
                // method mapping.
                cfg.ShouldMapMethod = m => !m.IsGenericMethodDefinition || m.GetGenericArguments().All(x => x.GenericParameterAttributes == GenericParameterAttributes.None && x.GetGenericParameterConstraints().Length == 0);
                cfg.AddProfile<ServiceMapperProfile>();
            }).CreateMapper();
            return mapper;
        }
    }
}
