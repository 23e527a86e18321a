/// <summary>
/// Supplies fixed English label sets for machine inspector panels, with one struct per machine kind
/// and fields named by slot code. Each getter builds a new struct of constant strings, so the
/// labels are the same whichever definition is passed.
/// </summary>
public static class MachineLangUtils
{
    public struct GeneratorStrings
    {
        public string EX1_2;
        public string EX2_4;
        public string EX3_1;
        public string EX3_2;
        public string EX4_6;
    }

    public struct InserterStrings
    {
        public string EX1_2;
        public string EX2_4;
    }

    public struct SmelterStrings
    {
        public string EX1_2;
        public string EX2_4;
        public string EX3_6;
    }

    public struct ThresherStrings
    {
        public string EX1_2;
        public string EX2_3;
        public string EX3_5;
        /// <summary>
        /// This is the only array field, because the thresher's outputs come as a list.
        /// </summary>
        public string[] EX4_6;
    }

    /// <summary>
    /// Its fields use VAL names, while the other label sets use EX names.
    /// </summary>
    public struct WaterWheelStrings
    {
        public string VAL1_1;
        public string VAL1_2;
        public string VAL2_1;
        public string VAL2_2;
    }

    public struct WaterTileStrings
    {
        public string EX1_2;
        public string EX2_3;
    }

    public struct DepotStrings
    {
        public string EX1_2;
        public string EX2_3;
        public string EX3_4;
        public string EX4_5;
    }

    public static GeneratorStrings GetGeneratorStrings(PowerGeneratorDefinition def)
    {
        return new GeneratorStrings
        {
            EX1_2 = "Fuel",
            EX2_4 = "Power Per Fuel",
            EX3_1 = "Bonus",
            EX3_2 = "None",
            EX4_6 = "Last Used"
        };
    }

    public static InserterStrings GetInserterStrings(InserterDefinition def)
    {
        return new InserterStrings
        {
            EX1_2 = "Stacks Per Insert",
            EX2_4 = "Items Per Insert"
        };
    }

    public static SmelterStrings GetSmelterStrings(SmelterDefinition def)
    {
        return new SmelterStrings
        {
            EX1_2 = "Input",
            EX2_4 = "Output",
            EX3_6 = "Fuel"
        };
    }

    public static ThresherStrings GetThresherStrings(ThresherDefinition def)
    {
        return new ThresherStrings
        {
            EX1_2 = "Processes",
            EX2_3 = "Slots",
            EX3_5 = "Input",
            EX4_6 = new[] { "Output 1", "Output 2", "Output 3" }
        };
    }

    public static WaterWheelStrings GetWaterWheelStrings(WaterWheelDefinition def)
    {
        return new WaterWheelStrings
        {
            VAL1_1 = "Emission Strength",
            VAL1_2 = "Water Tiles Power Factor",
            VAL2_1 = "Emissions In 5 Seconds",
            VAL2_2 = "Future Water Tiles Power Factor"
        };
    }

    /// <summary>
    /// Takes no definition, because all water tiles share one label set.
    /// </summary>
    public static WaterTileStrings GetWaterTileStrings()
    {
        return new WaterTileStrings
        {
            EX1_2 = "Water",
            EX2_3 = "No Fuel Needed"
        };
    }

    public static DepotStrings GetDepotStrings()
    {
        return new DepotStrings
        {
            EX1_2 = "Storage",
            EX2_3 = "Receiving",
            EX3_4 = "Sending",
            EX4_5 = "Cars"
        };
    }
}
