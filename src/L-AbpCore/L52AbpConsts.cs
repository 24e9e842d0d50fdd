/*
 * Holds the localization source name that the project's code can use.
 */
namespace L._valmeVo
{
    public class L52AbpConsts
    {
        public const string LocalizationSourceName = "L52Abp";
    }
}
