// Stand-in for the Prime31 iOS StoreKit plug-in's data objects (StoreKitProduct,
// StoreKitTransaction). The game only names them in handlers it never subscribes, so nothing is
// ever bought through StoreKit.
public class StoreKitProduct
{
}

public class StoreKitTransaction
{
}
