namespace BelsaVan
{
    public static class SharedConstants
    {
        // These are in SharedConstants rather than SharedSettings because the 
        // non-constant values of SharedSettings block the serialization/deserialization of Reports.
        public const int ApiQueryMaxBatchSize = 4000;
    }
}
