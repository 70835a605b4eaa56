using AutoMapper;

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
                cfg.ShouldMapMethod = m => false;
                cfg.AddProfile<ServiceMapperProfile>();
            }).CreateMapper();
            return mapper;
        }
    }
}
