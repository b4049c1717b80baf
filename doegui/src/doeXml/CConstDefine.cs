namespace doeXml
{
    public class CConstDefine
    {
        // How a factor's delta is given; a percentage delta has no layer selection.
        public enum TCOD_DELTA_TYPE
        {
            TCOD_DELTA_TYPE_PERCENTAGE = 1
        }

        // Which value of a tcod a unit is asked for.
        public enum TCOD_UNIT_INDEX
        {
            TCOD_MIN = 0
        }
    }
}
