namespace CDIntfEx {

    // CDIntfEx.CoordinateSystems: the type of ICoordinateSystem.CSType. Its values come from the
    // driver's type library; no code here names one.
    public enum CoordinateSystems {
    }
}
