/*
 * Holds the download address for the latest installer bundle as one compile-time constant.
 */
namespace dordaNix.Config
{
    class GytCloudConf
    {
        public const string LATEST_SELREVO_URL = "https://artifacts.example/release/installer/latest/selrevoBundle-latest.exe?sp=r&st=2020-09-16T19:21:19Z&se=2022-10-01T03:21:19Z&spr=https&sv=2019-12-12&sr=b&sig=YOUR_SAS_SIGNATURE";
    }
}
