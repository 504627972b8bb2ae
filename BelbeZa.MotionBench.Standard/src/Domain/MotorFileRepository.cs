namespace BelbeZa.MotionBench.Standard.Domain
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml.Serialization;

  using BelbeZa.MotionBench.Devices.Domain;
  using BelbeZa.MotionBench.Foundation;
  using BelbeZa.MotionBench.Standard.Properties;

  /// <summary>
  /// A repository for motor instances backed by a file system.
  /// </summary>
  public class MotorFileRepository : IRepository<Motor>
  {
    /// <summary>
    /// Gets the file system path of the repository.
    /// </summary>
    private readonly string repositoryPath;

    /// <summary>
    /// Gets the most recently stored items.
    /// </summary>
    private List<Motor> items;

    /// <summary>
    /// Gets the original set of items. This is retained so that the entire repository does not need to be backed up.
    /// </summary>
    private List<Motor> originalItems;

    /// <summary>
    /// Gets the items that have been altered since the last save.
    /// </summary>
    private List<Motor> dirtyItems;

    /// <summary>
    /// Initializes a new instance of the <see cref="MotorFileRepository"/> class.
    /// </summary>
    public MotorFileRepository()
    {
      // With the default setting this resolves to the "BelbeZa\MotionBench\Motors" folder under
      // common application data.
      this.repositoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BelbeZa", "MotionBench", Settings.Default.MotorRepository);
      if (!Directory.Exists(this.repositoryPath))
      {
        Directory.CreateDirectory(this.repositoryPath);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has unsaved changes.
    /// </summary>
    /// <value>
    /// <see langword="true" /> if this instance has unsaved changes; otherwise, <see langword="false" />.
    /// </value>
    public bool IsDirty
    {
      get
      {
        // dirtyItems is created only by GetAll, so this must not be read before the first load.
        return this.dirtyItems.Count > 0;
      }
    }

    /// <summary>
    /// Gets all items held in the repository.
    /// </summary>
    /// <returns>
    /// A collection of all items in the repository.
    /// </returns>
    public IEnumerable<Motor> GetAll()
    {
      if (this.items == null)
      {
        this.items = new List<Motor>();
        this.dirtyItems = new List<Motor>();

        string[] filePaths = Directory.GetFiles(this.repositoryPath, "*.amm");
        XmlSerializer serializer = new XmlSerializer(typeof(Motor));
        foreach (string filePath in filePaths)
        {
          using (TextReader textReader = new StreamReader(filePath))
          {
            Motor readMotor = (Motor)serializer.Deserialize(textReader);

            /*The correct type of motor needs to be created based on the type read, since it is an abstract base. This will
             * be created, and then all the parameters from the read motor copied to the created type.*/
            Motor readMotorType = Motor.CreateMotor(readMotor.MotorType);
            // The created instance takes all values from the base instance that was read, and then
            // checks its type.
            readMotorType.Copy(readMotor);
            readMotorType.CheckMotorType();

            // Motors without a name are dropped, so every stored item has a non-null Name;
            // GetByName relies on this when it calls Name.Equals, and SaveChanges uses the name as
            // the file name.
            if (readMotorType.Name != null)
            {
              this.items.Add(readMotorType);
            }
          }
        }

        // The snapshot holds clones, so edits made through items never reach the state that
        // DiscardChanges restores.
        this.originalItems = this.items.Select(x => (Motor)x.Clone()).ToList();
      }

      return this.items;
    }

    /// <summary>
    /// Gets a single instance with the specified name.
    /// </summary>
    /// <param name="name">
    /// The name of the item to get.
    /// </param>
    /// <returns>
    /// The instance with the specified name, or <see langword="null"/> if not found.
    /// </returns>
    public Motor GetByName(string name)
    {
      if (this.items == null)
      {
        this.GetAll();
      }

      // Names are compared with case-sensitive string equality. SingleOrDefault throws if two
      // items share a name, and Add keeps names unique.
      return this.items.SingleOrDefault(x => x.Name.Equals(name));
    }

    /// <summary>
    /// Adds the specified item to the repository.
    /// </summary>
    /// <param name="item">
    /// The item to add.
    /// </param>
    /// <returns>
    ///   <see langword="true" /> if the item is added to the repository; otherwise, <see langword="false" />.
    /// </returns>
    public bool Add(Motor item)
    {
      if (item == null)
      {
        throw new ArgumentNullException();
      }

      if (this.items == null)
      {
        this.GetAll();
      }

      Motor existingItem = this.GetByName(item.Name);
      if (item.Name != null && existingItem == null)
      {
        this.items.Add(item);
        // New items are marked dirty so that SaveChanges writes their files.
        this.dirtyItems.Add(item);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds or updates the item in the repository.
    /// </summary>
    /// <param name="item">The item to add or update.</param>
    /// <returns>
    ///   <see langword="true" /> if the item is added or updated in the repository; otherwise, <see langword="false" />.
    /// </returns>
    public bool AddOrUpdate(Motor item)
    {
      // Add returns false when the name already exists, and the existing item is then updated. A
      // null item throws from Add.
      if (!this.Add(item))
      {
        return this.Update(item);
      }

      return true;
    }

    /// <summary>
    /// Updates the specified item in the repository.
    /// </summary>
    /// <param name="item">
    /// The item to update.
    /// </param>
    /// <returns>
    ///   <see langword="true" /> if the item is updated in the repository; otherwise, <see langword="false" />.
    /// </returns>
    public bool Update(Motor item)
    {
      if (item == null)
      {
        throw new ArgumentNullException();
      }

      if (this.items == null)
      {
        this.GetAll();
      }

      Motor existingItem = this.GetByName(item.Name);
      if (existingItem != null)
      {
        // The stored instance is updated in place rather than replaced, so callers holding it see
        // the change and dirtyItems can find it with Contains.
        existingItem.Copy(item);

        if (!this.dirtyItems.Contains(existingItem))
        {
          this.dirtyItems.Add(existingItem);
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Removes the specified item from the repository.
    /// </summary>
    /// <param name="item">
    /// The item to remove.
    /// </param>
    /// <returns>
    ///   <see langword="true" /> if the item is removed from the repository; otherwise, <see langword="false" />.
    /// </returns>
    public bool Remove(Motor item)
    {
      if (item == null)
      {
        throw new ArgumentNullException();
      }

      if (this.items == null)
      {
        this.GetAll();
      }

      Motor existingItem = this.GetByName(item.Name);
      if (existingItem != null)
      {
        this.items.Remove(existingItem);
        // Each item appears in dirtyItems at most once, even if it is changed several times before
        // a save.
        if (!this.dirtyItems.Contains(existingItem))
        {
          this.dirtyItems.Add(existingItem);
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Saves any changes to the repository.
    /// </summary>
    /// <returns>
    ///   <see langword="true" /> if changes have been saved to the repository; otherwise, <see langword="false" />.
    /// </returns>
    public bool SaveChanges()
    {
      // The null check has to come first, because IsDirty reads dirtyItems, which does not exist
      // until GetAll has run.
      if (this.items == null || !this.IsDirty)
      {
        return false;
      }

      XmlSerializer serializer = new XmlSerializer(typeof(Motor));
      foreach (Motor saveItem in this.dirtyItems)
      {
        // For example, a motor named "Axis1" is written to "Axis1.amm" in the repository folder.
        string filePath = Path.Combine(this.repositoryPath, saveItem.Name + ".amm");
        // A dirty item that is no longer held was removed, so its file is deleted instead of
        // written.
        if (!this.items.Contains(saveItem))
        {
          if (File.Exists(filePath))
          {
            File.Delete(filePath);
          }
        }
        else
        {
          using (TextWriter textWriter = new StreamWriter(filePath))
          {
            Motor serializeMotor = (Motor)saveItem.Clone();

            // Each parameter is copied into a new instance so that the serialized motor is unlinked from the stored one.
            serializeMotor.Parameters = serializeMotor.Parameters.Select(x => new Parameter(x)).ToList();
            serializer.Serialize(textWriter, serializeMotor);
          }
        }
      }

      this.dirtyItems.Clear();
      this.originalItems.Clear();
      // The snapshot is rebuilt from the saved state, so a later discard returns to what is on
      // disk.
      this.originalItems = this.items.Select(x => (Motor)x.Clone()).ToList();
      return true;
    }

    /// <summary>
    /// Discards any changes to the repository.
    /// </summary>
    public void DiscardChanges()
    {
      if (this.items == null || !this.IsDirty)
      {
        return;
      }

      this.dirtyItems.Clear();
      this.items.Clear();
      // The snapshot is cloned again so that it stays intact for any further discard.
      this.items = this.originalItems.Select(x => (Motor)x.Clone()).ToList();
    }
  }
}
