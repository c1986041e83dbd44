// Stand-in for the Facebook SDK's app-event parameter names (AppEventsConstants), as the native Facebook handler expects them.
public static class FacebookAppEvents
{
	public const string EVENT_PARAM_CUSTOM_EVENT = "_eventName";
	public const string EVENT_PARAM_VALUETOSUM = "_valueToSum";
	public const string EVENT_PARAM_CONTENT_TYPE = "fb_content_type";
	public const string EVENT_PARAM_CONTENT_ID = "fb_content_id";
	public const string EVENT_PARAM_CURRENCY = "fb_currency";
	public const string EVENT_PARAM_NUM_ITEMS = "fb_num_items";
	public const string EVENT_PARAM_DESCRIPTION = "fb_description";
	public const string EVENT_PARAM_LEVEL = "fb_level";
	public const string EVENT_PARAM_REGISTRATION_METHOD = "fb_registration_method";
	public const string EVENT_PARAM_SEARCH_STRING = "fb_search_string";
	public const string EVENT_PARAM_MAX_RATING_VALUE = "fb_max_rating_value";
	public const string EVENT_PARAM_PAYMENT_INFO_AVAILABLE = "fb_payment_info_available";
	public const string EVENT_PARAM_SUCCESS = "fb_success";
}
