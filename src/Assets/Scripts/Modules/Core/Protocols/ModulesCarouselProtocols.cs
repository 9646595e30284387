/*
 * Splits a carousel menu's collaborators into three roles. A data source supplies the item count
 * and one node per index. A delegate gives the item width and hears about selection and scrolling
 * by index. A layouter places a single item at an offset.
 */
using UnityEngine;


public interface ModulesCarouselMenuDataSource
{
	int numberOfItemsInCarouselMenu( ModulesCarouselMenu carouselMenu );
	GameObject carouselMenuNodeForItemAtIndex( ModulesCarouselMenu carouselMenu, int index );
}


public interface ModulesCarouselMenuDelegate
{
	float carouselMenenuItemWidth( ModulesCarouselMenu carouselMenu );
	void carouselMenuDidSelectItemAtIndex( ModulesCarouselMenu carouselMenu, int itemIndex );
	void carouselMenuDidScrollToItemAtIndex( ModulesCarouselMenu carouselMenu, int itemIndex );
}

public interface ModulesCarouselMenuLayouter
{
	bool carouselMenuLayoutItem( ModulesCarouselMenu carouselMenu, GameObject item, float offset, float itemWidth );
}
