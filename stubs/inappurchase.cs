// In-app purchase stand-in: there is no store here, so it answers unpaid. count, the index of the
// bus in use, stays 0, the first bus.
public class inappurchase {
	public static int count;
}
