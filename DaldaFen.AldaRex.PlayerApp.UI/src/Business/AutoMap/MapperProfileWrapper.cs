/*
 * Holds one process-wide AutoMapper instance configured with MapperProfile, while CreateMapper
 * builds a fresh mapper from that same configuration on every call.
 */
using AutoMapper;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap
{
    public class MapperProfileWrapper
    {
        private static IMapper _mapper;

        public static IMapper Mapper
        {
            get
            {
                // The mapper is built on the first read of Mapper and reused by every later read.
                if (_mapper == null)
                {
                    _mapper = CreateMapper();
                }
                return _mapper;
            }
        }

        public static IMapper CreateMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<MapperProfile>();
            });

            return config.CreateMapper();
        }
    }
}
