namespace DtoRest
{
    /**
     * The criticallity of a discussion
     */
    public enum DiscussionPriority 
    {
        Low, Medium, High, OnHold
    }
}
