// Stand-in for the Five ad SDK's FiveAdListener: named in src only as the listener type of FiveAdInterface.
public interface FiveAdListener { }
