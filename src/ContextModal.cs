/*
 * Builds the action menu for one stored entry, picking buttons by the runtime type of the context
 * SetContext supplies before Start. IEntity entries get edit, clone, delete, an optional share and
 * close; Profile and Category entries get edit, clone, delete and close; Image entries get edit,
 * delete and close. Edit only raises the event wired through OnEdit, while clone and delete write
 * to the matching store and then call RefreshController. Unless the version is pro, clone first
 * compares the store's count with a limit from the engine config and opens a limit modal with a
 * premium option once the count has reached it.
 */
using UnityEngine.Events;
using AppSQL;

/// <summary>
/// T only has to be an IDBObject, yet Start builds views just for contexts that are IEntity,
/// Profile, Image or Category; any other context, or a null one, leaves the modal with no views at
/// all.
/// </summary>
public class ContextModal<T> : ModalView where T : IDBObject
{
    /// <summary>
    /// Set through SetContext before Start runs; the button handlers capture the cast local c made
    /// in Start, so a later SetContext does not retarget buttons already built.
    /// </summary>
    T context;
    /// <summary>
    /// Edit buttons do nothing but raise this event, so the caller decides what editing means by
    /// attaching handlers with OnEdit.
    /// </summary>
    UnityEvent onEditClick = new UnityEvent();

    /// <summary>
    /// Unity calls Start once, before the first frame in which the component is enabled, so the
    /// menu reflects the context assigned at that moment. The four type checks are separate ifs, so
    /// a context matching more than one would get each branch's views stacked in one modal.
    /// </summary>
    void Start()
    {
        // Clone and delete below handle Location, Tool, Position, Action, Regulation and Rule; an
        // IEntity of another type still gets the menu, but its clone adds to no store and its
        // delete removes nothing, both just calling RefreshController.
        if(context is IEntity) {
            IEntity c = context as IEntity;
            // The header uses ContextIcon and the display Name, while the clone dialog below seeds
            // its input from RawName.
            AddView<IconTextView>().SetIcon(ContextIcon).SetText(c.Name);
            AddView<IconButtonView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(new WORD())).OnClick(() => {
                                                                                              onEditClick.Invoke();
            });
            // Every clone press re-reads the store counts and the config, so entries added since
            // the menu opened count toward the limit.
            AddView<IconButtonView>().SetIcon(AppIcon.COPY).SetText(_.CLONE).OnClick(() => {
                                                                                              // reached is set by any limit block that fires and
                                                                                              // keeps the clone dialog from opening, so a blocked
                                                                                              // clone shows only the limit modal.
                                                                                              bool reached = false;
                // Example: not pro, locationLimit 5 and 5 stored locations give 5 >= 5, so the
                // limit modal opens; with 4 stored the test fails and the clone dialog opens. When
                // proVersion is true the && stops before the store is counted.
                if(c is Location && !GetConfig.Invoke().proVersion && (new Locations(LocationSource.Locations).Count >= GetEngine.Invoke().GetConfig().locationLimit)) {
                    reached = true;
                    // The limit modal is a child of this menu; Back closes only that modal, and
                    // Get Premium calls BuyPremium without closing either one.
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    // The message receives the current count and the limit, both read afresh
                    // rather than reused from the test above.
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.LOCATION, new Locations(LocationSource.Locations).Count, GetEngine.Invoke().GetConfig().locationLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                // Each following block repeats the location pattern with its own store, its own
                // limit field in the engine config and its own word for the message; tools use the
                // _.TOY word.
                if(c is Tool && !GetConfig.Invoke().proVersion && (new Tools(ToolSource.Tools).Count >= GetEngine.Invoke().GetConfig().toolLimit)) {
                    reached = true;
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.TOY, new Tools(ToolSource.Tools).Count, GetEngine.Invoke().GetConfig().toolLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                if(c is Position && !GetConfig.Invoke().proVersion && (new Positions(PositionSource.Positions).Count >= GetEngine.Invoke().GetConfig().positionLimit)) {
                    reached = true;
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.POSITION, new Positions(PositionSource.Positions).Count, GetEngine.Invoke().GetConfig().positionLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                if(c is Action && !GetConfig.Invoke().proVersion && (new Actions(AppSQL.ActionSource.Actions).Count >= GetEngine.Invoke().GetConfig().actionLimit)) {
                    reached = true;
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.ACTION, new Actions(AppSQL.ActionSource.Actions).Count, GetEngine.Invoke().GetConfig().actionLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                // Regulations and rules are separate stores with separate limits, regulationLimit
                // here and ruleLimit below.
                if(c is Regulation && !GetConfig.Invoke().proVersion && (new Regulations(AppSQL.RegulationSource.Regulations).Count >= GetEngine.Invoke().GetConfig().regulationLimit)) {
                    reached = true;
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.REGULATION, new Regulations(AppSQL.RegulationSource.Regulations).Count, GetEngine.Invoke().GetConfig().regulationLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                if(c is Rule && !GetConfig.Invoke().proVersion && (new Rules(AppSQL.RuleSource.Rules).Count >= GetEngine.Invoke().GetConfig().ruleLimit)) {
                    reached = true;
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.RULE, new Rules(AppSQL.RuleSource.Rules).Count, GetEngine.Invoke().GetConfig().ruleLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });                    
                }

                // The clone is a copy of the entry loaded again by its ID, so the entry shown here
                // keeps its own ID and name.
                if(!reached) {
	                // Nothing is stored until this dialog's Clone button is pressed; leaving the
	                // dialog without pressing it leaves the stores unchanged.
	                ModalView cloneModal = this.AddModal<ModalView>();
	                cloneModal.AddView<IconTextView>().SetIcon(AppIcon.COPY).SetText(_.NEW(_.NAME));
	                // Whatever the input holds when Clone is pressed becomes the new name as
	                // given, including an empty string.
	                InputView newName = cloneModal.AddView<InputView>().SetValue(c.RawName).SetDescription(_.NEW(_.NAME));
	                cloneModal.AddView<ButtonView>().SetText(_.CLONE).OnClick(() => {
	                    // Activator.CreateInstance picks a public constructor of the runtime type
	                    // that accepts the ID; if none exists it throws MissingMethodException
	                    // when Clone is pressed.
	                    IEntity copy = (IEntity)System.Activator.CreateInstance(c.GetType(), c.ID);
	                    copy.InternalID = 0;
	                    copy.Name = newName.GetValue();
	                    
	                    // The adds are independent ifs tested against the original c, so only the
	                    // stores whose type c matches receive the copy.
	                    if(c is Location)
	                        new Locations().Add(copy as Location);
	                    
	                    if(c is Tool)
	                        new Tools().Add(copy as Tool);
	                    
	                    if(c is Position)
	                        new Positions().Add(copy as Position);
	                    
	                    if(c is Action)
	                        new Actions().Add(copy as Action);

	                    if(c is Regulation)
	                        new Regulations().Add(copy as Regulation);

	                    if(c is Rule)
	                        new Rules().Add(copy as Rule);
	                    
	                    // RefreshController runs after the store write; neither the clone dialog
	                    // nor this menu is closed here.
	                    RefreshController();
	                });
                }
            });
            // Deleting first asks through a ConfirmationModal showing the delete icon and the
            // accept question; the stores are touched only from its confirm event.
            AddView<IconButtonView>().SetIcon(AppIcon.DELETE).SetText(_.DELETE).OnClick(() => {
                                                                                           ConfirmationModal delete = this.AddModal<ConfirmationModal>()
                .SetIcon(AppIcon.DELETE)
                    .SetText(_.ACCEPT);

                // The handler removes c itself from each store whose type it matches and then
                // refreshes; ConfirmationModal's confirm button only raises this event and does
                // not close the dialog.
                delete.OnConfirm(() => {
                                 if(c is Location)
                                 new Locations().Remove(c as Location);

                                 if(c is Tool)
                                 new Tools().Remove(c as Tool);

                                 if(c is Position)
                                 new Positions().Remove(c as Position);

                                 if(c is Action)
                                 new Actions().Remove(c as Action);

                                 if(c is Regulation)
                                 new Regulations().Remove(c as Regulation);

                                 if(c is Rule)
                                 new Rules().Remove(c as Rule);

                                 RefreshController();
                                 });
            });
            // An empty TextView row separates the entry actions from the share and close buttons.
            AddView<TextView>();
            
            // Sharing is offered only for IApiContent entries while the engine settings enable the
            // API. ShareModal's GetAPIContext accepts only Tool, Position, Action, Rule and
            // Regulation, so an IApiContent of another type throws once its upload starts.
            if(context is IApiContent && GetEngine().settings.ApiEnabled) {
                AddView<IconButtonView>().SetIcon(AppIcon.SHARE).SetText(_.SHARE_TO(_.PRESET_API)).OnClick(() => {
                    // The share modal opens as a child of this menu with the same context object.
                    AddModal<ShareModal>().SetContext(context as IApiContent);
                });
                AddView<TextView>();
            }
            
            AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(Close);
        }

        // Profiles get edit, clone and delete; their limit test is written the other way round,
        // allowing the clone when the version is pro or the count is below profileLimit.
        if(context is Profile) {
            Profile c = context as Profile;
            
            AddView<IconTextView>().SetIcon(ContextIcon).SetText(c.Name);
            // This edit label calls _.EDIT() with no argument, while the other branches pass a new
            // WORD.
            AddView<IconButtonView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT()).OnClick(() => {
                                                                                      onEditClick.Invoke();
            });
            AddView<IconButtonView>().SetIcon(AppIcon.COPY).SetText(_.CLONE).OnClick(() => {
                // Example: not pro, profileLimit 3 and 2 stored profiles give 2 < 3, so the clone
                // dialog opens; with 3 stored the test fails and the limit modal opens. A pro
                // version short-circuits the || without counting.
                if(GetConfig.Invoke().proVersion || (new Profiles(AppSQL.ProfileSource.Profiles).Count < GetEngine.Invoke().GetConfig().profileLimit)) {
                    ModalView cloneModal = this.AddModal<ModalView>();
                    cloneModal.AddView<IconTextView>().SetIcon(AppIcon.COPY).SetText(_.NEW(_.NAME));
                    // The input is seeded from Name here, unlike RawName in the IEntity branch.
                    InputView newName = cloneModal.AddView<InputView>().SetValue(c.Name).SetDescription(_.NEW(_.NAME));
                    cloneModal.AddView<ButtonView>().SetText(_.CLONE).OnClick(() => {
                                                                                  // Same cloning as above: a copy of the profile
                                                                                  // is renamed and given id 0 before being added.
                                                                                  Profile copy = new Profile(c.ID);
                                                                                  copy.InternalID = 0;
                                                                                  copy.Name = newName.GetValue();
                                                                                  
                                                                                  // The copy goes straight to the Profiles store, with
                                                                                  // no type dispatch as in the IEntity branch.
                                                                                  new Profiles().Add(copy);
                                                                                  
                                                                                  RefreshController();
                    });
                } else {
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.PROFILE, new Profiles(AppSQL.ProfileSource.Profiles).Count, GetEngine.Invoke().GetConfig().profileLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });
                }
            });
            AddView<IconButtonView>().SetIcon(AppIcon.DELETE).SetText(_.DELETE).OnClick(() => {
                                                                                           ConfirmationModal delete = this.AddModal<ConfirmationModal>()
                .SetIcon(AppIcon.DELETE)
                    .SetText(_.ACCEPT);
                
                // Only the Profiles store is touched on confirm, removing the same profile object
                // shown in the header.
                delete.OnConfirm(() => {
                                 new Profiles().Remove(c);
                                 RefreshController();
                                 });
            });
            AddView<TextView>().SetText(string.Empty);
            AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(Close);
        }

        // Images get edit and delete but no clone and no share button, and no limit applies.
        if(context is Image) { 
            Image c = context as Image;
            
            AddView<IconTextView>().SetIcon(ContextIcon).SetText(c.Name);
            AddView<IconButtonView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(new WORD())).OnClick(() => {
                                                                                      onEditClick.Invoke();
            });
            AddView<IconButtonView>().SetIcon(AppIcon.DELETE).SetText(_.DELETE).OnClick(() => {
                                                                                           ConfirmationModal delete = this.AddModal<ConfirmationModal>()
                .SetIcon(AppIcon.DELETE)
                    .SetText(_.ACCEPT);
                
                // Confirming removes the image through the Images store and refreshes.
                delete.OnConfirm(() => {
                                 new Images().Remove(c);
                                 RefreshController();
                                 });
            });
            AddView<TextView>().SetText(string.Empty);
            AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(Close);
        }   

        // Categories follow the profile pattern, using the Categories store and categoryLimit for
        // the clone test.
        if(context is Category) {
            Category c = context as Category;
            
            AddView<IconTextView>().SetIcon(ContextIcon).SetText(c.Name);
            AddView<IconButtonView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(new WORD())).OnClick(() => {
                                                                                      onEditClick.Invoke();
            });
            AddView<IconButtonView>().SetIcon(AppIcon.COPY).SetText(_.CLONE).OnClick(() => {
                // Example: not pro, categoryLimit 10 and 9 stored categories give 9 < 10, so the
                // clone dialog opens; with 10 stored the limit modal opens instead.
                if(GetConfig.Invoke().proVersion || (new Categories(AppSQL.CategorySource.Categories).Count < GetEngine.Invoke().GetConfig().categoryLimit)) {
                    ModalView cloneModal = this.AddModal<ModalView>();
                    cloneModal.AddView<IconTextView>().SetIcon(AppIcon.COPY).SetText(_.NEW(_.NAME));
                    InputView newName = cloneModal.AddView<InputView>().SetValue(c.Name).SetDescription(_.NEW(_.NAME));
                    cloneModal.AddView<ButtonView>().SetText(_.CLONE).OnClick(() => {
                                                                                  // The copy is built with Category's own ID
                                                                                  // constructor, so no reflection is involved here.
                                                                                  Category copy = new Category(c.ID);
                                                                                  copy.InternalID = 0;
                                                                                  copy.Name = newName.GetValue();
                                                                                  
                                                                                  new Categories().Add(copy);
                                                                                  
                                                                                  RefreshController();
                    });
                } else {
                    ModalView limitModal = this.AddModal<ModalView>();
                    limitModal.AddView<IconTextView>().SetIcon(AppIcon.LIMIT_REACHED).SetText(_.LIMIT_REACHED);
                    limitModal.AddView<DynamicTextView>().SetText(_.YOU_HAVE_REACHED_LIMIT(_.CATEGORY, new Categories(AppSQL.CategorySource.Categories).Count, GetEngine.Invoke().GetConfig().categoryLimit));
                    limitModal.AddView<SplitButtonView>().SetLeftText(_.BACK).SetRightText(_.GET_PREMIUM).OnClickLeftButton(() => {
                                                                                                                          limitModal.Close();
                    }).OnClickRightButton(() => {
                                                                                                                          GetEngine.Invoke().GetAppLimits().BuyPremium();
                                                                                                                          });
                }
            });
            AddView<IconButtonView>().SetIcon(AppIcon.DELETE).SetText(_.DELETE).OnClick(() => {
                                                                                           ConfirmationModal delete = this.AddModal<ConfirmationModal>()
                .SetIcon(AppIcon.DELETE)
                    .SetText(_.ACCEPT);
                
                delete.OnConfirm(() => {
                                 new Categories().Remove(c);
                                 RefreshController();
                                 });
            });
            AddView<TextView>().SetText(string.Empty);
            AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(Close);
        }   
    }

    /// <summary>
    /// Returns ContextModal&lt;T&gt; so calls chain; it must run before Start, because Start reads
    /// context only once.
    /// </summary>
    public ContextModal<T> SetContext(T context)
    {
        this.context = context;
        return this;
    }

    /// <summary>
    /// UnityEvent listeners accumulate, so calling OnEdit twice runs both handlers on each edit
    /// press.
    /// </summary>
    public ContextModal<T> OnEdit(UnityAction eventHandler)
    {
        onEditClick.AddListener(eventHandler);
        return this;
    }

    /// <summary>
    /// The checks run in the listed order and the first match wins; a context of none of these
    /// types, or a null context, yields an empty string, which the header then uses as its icon.
    /// </summary>
    public string ContextIcon
    {
        get {
            if(context is AppSQL.Action)  return AppIcon.ACTIONS;
            if(context is AppSQL.Category) return AppIcon.CATEGORY;
            if(context is AppSQL.Location) return AppIcon.LOCATIONS;
            if(context is AppSQL.Position) return AppIcon.POSITIONS;
            if(context is AppSQL.Profile)  return AppIcon.PROFILES;
            if(context is AppSQL.Image) return AppIcon.IMAGES;
            if(context is AppSQL.Regulation) return AppIcon.REGULATIONS;
            if(context is AppSQL.Rule) return AppIcon.RULES;
            if(context is AppSQL.Tool)     return AppIcon.TOOLS;

            return string.Empty;
        }
    }
}
