/*
 * Places each item by moving its x by offset times itemWidth and shows it only while that shift is
 * under 1.5 times half the menu collider's width. It always returns false, so updateItems disables
 * each item's tap recognizer.
 */
using UnityEngine;

public class ModulesCarouselMenuDefaultLayouter : ModulesCarouselMenuLayouter
{
    public bool carouselMenuLayoutItem(ModulesCarouselMenu carouselMenu, GameObject item, float offset,float itemWidth)
    {
        float distanceOffset = offset * itemWidth;
        float contentWidth = carouselMenu.getContentSize().x / 2.0f;
        float distance = Mathf.Abs(distanceOffset);
        // For example, with a collider 400 wide the limit is 300, which is 3 items of width 100.
        float threshold = contentWidth * 1.5f;
        if (distance < threshold)
        {
            Vector3 position = item.transform.position;
            position.x += distanceOffset;
            item.transform.position = position;

            item.SetActive(true);
        }
        else
        {
            item.SetActive(false);
        }

        return false;
    }
}
