// What a news bar does; NewsBarItem creates one per item and calls it.
public interface NewsBarBehaviour
{
	bool requirements();
	void actionOnTap();
	void updatedBehaviour(object go);
	void unPause();
	bool isHidden();
}
