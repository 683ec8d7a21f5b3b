// Menu pages in scroll order; ScrollViewLocker casts the page number to it, page 2 is the main page.
public enum menuScreen
{
	trailSelect,
	characterSelect,
	main,
	stats,
	settings
}
